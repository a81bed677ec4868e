/*
 * Fills a BlockNodePortViewData from a Port, or from a PortRevision, for display. The port's name,
 * its stereotype's id and name and the stereotype hierarchy are copied in both cases. Only the
 * live-entity path also records the owning block's id. Only these two copy-from methods are
 * overridden here, so nothing in this file writes a view data back onto a Port.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockNodePortViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodePortViewData, Port, PortRevision>
    {
        #region Revision and Entity methods
        /// <summary>
        /// When sourceEntity is null, the only field set is OwnerEntityId, and only when
        /// parentEntity is non-null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockNodePortViewData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The hierarchy is built through the session and is filled only when the port's
                // instance has a stereotype; otherwise StereoTypeHierarchy keeps whatever value
                // the view data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the Block the port hangs on. A port without a block leaves
                // OwnerEntityId unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
               // With no port to read, the owner id comes from the parent, so a blank row can
               // still be tied to its container.
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session,parentEntity);
            }

        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but never touches OwnerEntityId: neither a null
        /// revision nor the revision's block sets it, and parentEntity is not read.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodePortViewData resultViewData, object parentEntity, PortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
 
        }

        #endregion
    }
}
