/*
 * Maps an item-flow relationship entity, or a revision of it, onto flat view data and writes
 * edited view data back, using EntityService to turn referenced entities into ids and ids back
 * into entities. CopyFromEntity and CopyFromEntityRevision fill the same fields: the instance
 * name, the validity flag, the source and target ports, the client and server elements, and the
 * stereotype. Only the live-entity path also sets an owner id and presets a stereotype when no
 * entity exists yet. CopyToEntity pushes the name, validity flag and looked-up references back and
 * saves. CreateEntity builds a new relationship attached to whichever kind of parent it receives.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class ItemFlowLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<BlockViewDatas.ItemFlowLinkSemanticViewData, BlockEntityWrappers.ItemFlowRelationship, BlockEntityWrappersRevisions.ItemFlowRelationshipRevision>
	{
        /// <summary>
        /// When sourceEntity is null, the view data gets only a default stereotype and, if a parent
        /// was given, that parent's id as owner; depth and filter are not used here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockViewDatas.ItemFlowLinkSemanticViewData resultViewData,
	        object parentEntity, BlockEntityWrappers.ItemFlowRelationship sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
	    {
		    #region Initialize view data with default values
		
		    // A relationship that does not exist yet gets its stereotype id from the global
		    // stereotype found by the name "ItemFlowRelationship". A new item therefore starts
		    // already typed.
		    if (sourceEntity == null)
		    {
			    resultViewData.StereoTypeId = EntityService.GetEntityId(
				    session,
				    session.GetGlobalStereoTypeByName("ItemFlowRelationship")
			    );
		    }
		
		    #endregion
		    if (sourceEntity != null)
		    {
			    resultViewData.IsInvalid = sourceEntity.IsInvalid;
			    resultViewData.Name = sourceEntity.Instance.Name;

			    // Ports are optional. When one is absent, its id and its In, Out and IsConjugated
			    // flags keep whatever values the view data already holds.
			    if (sourceEntity.SourcePort != null)
			    {
				    resultViewData.SourcePortId = EntityService.GetEntityId(session, sourceEntity.SourcePort);
				    resultViewData.SourcePortIn = sourceEntity.SourcePort.In;
				    resultViewData.SourcePortIsConjugated = sourceEntity.SourcePort.IsConjugated;
				    resultViewData.SourcePortOut = sourceEntity.SourcePort.Out;
			    }

			    if (sourceEntity.TargetPort != null)
			    {
				    resultViewData.TargetPortId = EntityService.GetEntityId(session, sourceEntity.TargetPort);
				    resultViewData.TargetPortIn = sourceEntity.TargetPort.In;
				    resultViewData.TargetPortIsConjugated = sourceEntity.TargetPort.IsConjugated;
				    resultViewData.TargetPortOut = sourceEntity.TargetPort.Out;
			    }
			    if (sourceEntity.Instance.ClientElement != null)
			    {
				    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
			    }

			    // When the instance has no stereotype, StereoTypeId and StereoTypeName stay as
			    // they were, because the default lookup above runs only when there is no entity.
			    if (sourceEntity.Instance.StereoType != null)
			    {
				    resultViewData.StereoTypeId   = EntityService.GetEntityId( session,    sourceEntity.Instance.StereoType );
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			    }

			    if (sourceEntity.Instance.ServerElement != null)
			    {
				    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			    }

			    // A parent block takes precedence over a parent port. If neither is set,
			    // OwnerEntityId is left unchanged.
			    if (sourceEntity.ParentBlock != null)
			    {
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
			    }
			    else if (sourceEntity.ParentPort != null)
			    {
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPort);
			    }
		    }
		    else if (parentEntity != null)
		    {
			    // For a relationship that is not created yet, the owner id comes from the parent
			    // passed in.
			    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		    }
	    }

	    /// <summary>
	    /// Mirrors the entity copy field for field, but sets no owner id and no default stereotype.
	    /// A null revision leaves the view data untouched.
	    /// </summary>
	    protected override void CopyFromEntityRevision(RiaSession session, BlockViewDatas.ItemFlowLinkSemanticViewData resultViewData,
	        object parentEntity, BlockEntityWrappersRevisions.ItemFlowRelationshipRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
	    {
		    if (sourceEntity != null)
		    {
			    resultViewData.IsInvalid = sourceEntity.IsInvalid;
			    resultViewData.Name = sourceEntity.Instance.Name;

			    if (sourceEntity.SourcePort != null)
			    {
				    resultViewData.SourcePortId = EntityService.GetEntityId(session, sourceEntity.SourcePort);
				    resultViewData.SourcePortIn = sourceEntity.SourcePort.In;
				    resultViewData.SourcePortIsConjugated = sourceEntity.SourcePort.IsConjugated;
				    resultViewData.SourcePortOut = sourceEntity.SourcePort.Out;
			    }

			    if (sourceEntity.TargetPort != null)
			    {
				    resultViewData.TargetPortId = EntityService.GetEntityId(session, sourceEntity.TargetPort);
				    resultViewData.TargetPortIn = sourceEntity.TargetPort.In;
				    resultViewData.TargetPortIsConjugated = sourceEntity.TargetPort.IsConjugated;
				    resultViewData.TargetPortOut = sourceEntity.TargetPort.Out;
			    }
			    if (sourceEntity.Instance.ClientElement != null)
			    {
				    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
			    }

			    if (sourceEntity.Instance.StereoType != null)
			    {
				    resultViewData.StereoTypeId   = EntityService.GetEntityId( session,    sourceEntity.Instance.StereoType );
				    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			    }

			    if (sourceEntity.Instance.ServerElement != null)
			    {
				    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			    }
		    }
	    }

	    protected override void CopyToEntity(RiaSession session,  BlockEntityWrappers.ItemFlowRelationship targetEntity
		    ,  BlockViewDatas.ItemFlowLinkSemanticViewData sourceViewData)
	    {		    
		    // Query-only view data is never written back; the method returns before anything is
		    // changed or saved.
		    if (sourceViewData.IsQueryOnly)
			    return; 

		    // The missing id is filled from the global stereotype looked up by entity type, not by
		    // name. It is written into the view data itself so that the stereotype query below
		    // resolves it.
		    if (sourceViewData.StereoTypeId == null)
		    {
			    sourceViewData.StereoTypeId = EntityService.GetEntityId( 
				    session, session.GetGlobalStereoTypeByType(typeof(BlockEntityWrappers.ItemFlowRelationship)) );
		    }

		    // Only the wrapper's Name is defaulted to empty here; the instance name is then
		    // overwritten from the view data.
		    if ( targetEntity.Name == null )
		    {
				targetEntity.Name = "";
		    }
		    targetEntity.IsInvalid                           = sourceViewData.IsInvalid;
		    targetEntity.Instance.Name                       = sourceViewData.Name;
		    // References are resolved from their ids. Ports and parents are read in the copy-from
		    // methods but are not written back here.
		    targetEntity.Instance.ClientElement              = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
		    targetEntity.Instance.ServerElement              = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
		    targetEntity.Instance.StereoType                 = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

		    session.SaveOrUpdate(targetEntity);
	    }

        /// <summary>
        /// Tries the parent as a Block, then a Port, then an IElement. Failing those, it unwraps an
        /// IDomainEntityWrapper and retries with the inner instance. It returns null when nothing
        /// matches.
        /// </summary>
        protected override BlockEntityWrappers.ItemFlowRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            BlockEntityWrappers.ItemFlowRelationship resultEntity = null;
            var bdParent = parentEntity as BlockEntityWrappers.Block;
            if (bdParent != null)
            {
                resultEntity = new BlockEntityWrappers.ItemFlowRelationship(session);
                resultEntity.ParentBlock = bdParent;
            }
            else
            {
                var ibdParent = parentEntity as BlockEntityWrappers.Port;
                if (ibdParent != null)
                {
                    resultEntity = new BlockEntityWrappers.ItemFlowRelationship(session);
                    resultEntity.ParentPort = ibdParent;
                }
                else
                {
                    var diagramElementParent = parentEntity as EntityComponent.Entities.IElement;
                    if (diagramElementParent != null)
                    {
                        resultEntity = new BlockEntityWrappers.ItemFlowRelationship(session);
                        resultEntity.Instance.Parent = diagramElementParent;
                    }
                    else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    {
                        // For example, a wrapper whose inner instance is an IElement comes back
                        // through the third branch and gets Instance.Parent set to that element.
                        resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                    }
                }
            }
            return resultEntity;
        }
    }
}
