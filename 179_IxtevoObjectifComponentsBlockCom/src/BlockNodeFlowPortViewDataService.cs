/*
 * Fills flow-port view data from either a live FlowPort entity or a stored FlowPortRevision. It
 * copies the In and Out flags, the instance name, the stereotype hierarchy, id and name, and the
 * port type's id and name. Both methods follow the same steps, with ids resolved through
 * EntityService for the given session. Only the entity path sets OwnerEntityId: from the owning
 * block, or from the caller's parent when no port is given.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockNodeFlowPortViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeFlowPortViewData, FlowPort, FlowPortRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockNodeFlowPortViewData resultViewData, object parentEntity, FlowPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is computed only when a stereotype exists; otherwise
            // StereoTypeHierarchy keeps whatever value the view data already holds.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // In and Out are copied independently, so a port can carry both flags, either one,
                // or neither.
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = (sourceEntity.Instance.StereoType).Name;
                }

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                // The owner is the block that holds the port; when Block is null, OwnerEntityId
                // stays unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
                // With no port supplied, as when a new port is being initialised, the caller's
                // parent entity becomes the owner instead.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but never sets OwnerEntityId; a null revision
        /// leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeFlowPortViewData resultViewData, object parentEntity, FlowPortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = (sourceEntity.Instance.StereoType).Name;
                }

                // Type is optional; without it, TypeId and TypeName keep their prior values.
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
            }
        }
    }
}
