/*
 * Fills the simple view data for a block aggregation link, either from a live link or from a
 * revision of it. Both overrides copy the waypoint string, the edge join kind and, when the
 * instance has a stereotype, that stereotype's id and name. Only the live override sets
 * OwnerEntityId: from the link's block diagram, or from parentEntity when no source link is given.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockAggregationLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<BlockAggregationLinkSimpleViewData, BlockAggregationLink, BlockAggregationLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            BlockAggregationLinkSimpleViewData resultViewData,
            object parentEntity,
            BlockAggregationLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // A null source still yields view data whose owner id comes from parentEntity; every
            // other field keeps its default.
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                // Stereotype id and name are set together and only when a stereotype exists, so a
                // link without one leaves both at their defaults.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the link's block diagram; if that is null, OwnerEntityId stays
                // unset and parentEntity is not used as a fallback here.
                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Mirrors the live copy but never sets OwnerEntityId, and a null revision leaves the view
        /// data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            BlockAggregationLinkSimpleViewData resultViewData,
            object parentEntity,
            BlockAggregationLinkRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
