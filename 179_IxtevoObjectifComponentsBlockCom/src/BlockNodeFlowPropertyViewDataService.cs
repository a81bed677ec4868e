/*
 * Builds BlockNodeFlowPropertyViewData from either a live FlowProperty entity or one of its
 * FlowPropertyRevision snapshots, using the same field mapping for both. Each path copies the In
 * and Out flags, the name, the type's id and name, and the stereotype's id, name and hierarchy.
 * Only the live-entity path fills OwnerEntityId, taking the flow specification before the block.
 * Only that path also falls back to the parent id when no entity exists yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Manages the loading of BlockNodeFlowPropertyViewData objects from FlowProperty entities, as
    /// well as the updating of the relevant FlowProperty entities for updated BlockNodeFlowPropertyViewData objects.
    /// The methods are called by the EntityAndRevisionViewDataService 
    /// </summary>
    public class BlockNodeFlowPropertyViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeFlowPropertyViewData, FlowProperty, FlowPropertyRevision>
    {
        /// <summary>
        /// Reads the current entity. With neither an entity nor a parent, the view data is left as
        /// it was.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockNodeFlowPropertyViewData resultViewData, object parentEntity, FlowProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}
				
				if (sourceEntity != null)
				{
				    resultViewData.In = sourceEntity.In;
						
				    resultViewData.Out = sourceEntity.Out;
						
				    // The name comes from the property's own instance rather than from a
				    // referenced object.
				    resultViewData.Name = sourceEntity.Instance.Name;
						
				    if (sourceEntity.Type != null)
				    {
				        // TypeId and TypeName are set together and only when a type exists; an
				        // untyped property leaves both unchanged.
				        resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
				
				        resultViewData.TypeName = sourceEntity.Type.Name;
					}
					
				    if (sourceEntity.Instance.StereoType != null)
				    {
				        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				
				        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					
				    if (sourceEntity.FlowSpecification != null)
				    {
				        // A property under a flow specification reports that specification as
				        // owner even if it also has a block. The block is used only when no
				        // specification is set, and with neither, OwnerEntityId stays unset.
				        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowSpecification);
					}
					else if (sourceEntity.Block != null)
				    {
				        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				    }
				}
            }
            else if (parentEntity != null)
            {
				//We copy the parent id so that it can later be saved
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Uses the same mapping as CopyFromEntity, but reads from a revision. No owner id is
        /// copied, and a null revision leaves the view data untouched even when a parent is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeFlowPropertyViewData resultViewData, object parentEntity, FlowPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}
				
				if (sourceEntity != null)
				{
				    resultViewData.In = sourceEntity.In;
						
				    resultViewData.Out = sourceEntity.Out;
						
				    resultViewData.Name = sourceEntity.Instance.Name;
						
				    if (sourceEntity.Type != null)
				    {
				        resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
				
				        resultViewData.TypeName = sourceEntity.Type.Name;
					}
					
				    if (sourceEntity.Instance.StereoType != null)
				    {
				        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				
				        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
				}
            }
        }
    }
}
