using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// This service copies components for PackageMergeLinkSimpleViewData from PackageMergeLink and PackageMergeLinkRevision.
    /// It also creates components contained in PackageMergeLinkSimpleViewData from components contained in 
    /// PackageMergeLink and PackageMergeLinkRevision.
    /// </summary>
    public class PackageMergeLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<PackageMergeLinkSimpleViewData, PackageMergeLink, PackageMergeLinkRevision>
    {
        /// <summary>
        /// Copies properties from an entity to a PackageMergeLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Entity containing the entity.</param>
        /// <param name="sourceEntity">Source entity, the one to copy properties from.</param>
        /// <param name="entityType">Type of view data class to copy the entity to, may be same or base/super class type.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for lists in view data.</param>
        protected override void CopyFromEntity( RiaSession session, PackageMergeLinkSimpleViewData resultViewData, Object parentEntity,
            PackageMergeLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
             
            // A null source means no stored entity exists yet; then only the owner id can be set,
            // taken from the parent passed in, and every other field keeps its default.
            if( sourceEntity != null)
            {
                // Waypoints and join kind are copied unchanged, so the view data shows the same
                // routing as the stored link.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.PackageMerge != null)
                {
                // The stereotype is read through PackageMerge.Instance, not on the wrapper itself;
                // without it, StereoTypeId and StereoTypeName keep their defaults.
                if( sourceEntity.PackageMerge.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageMerge.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageMerge.Instance.StereoType.Name;
                }
                    // PackageMergeId is set even when the merge has no stereotype, so the link
                    // still points at its merge element.
                    resultViewData.PackageMergeId = EntityService.GetEntityId( session, sourceEntity.PackageMerge);
                }

                // The owner comes from the diagram holding the link; with no diagram the owner id
                // stays unset here, and the parent entity is not used as a fallback.
                if(sourceEntity.PackageDiagram != null)
                {
                
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.PackageDiagram);
                }
            }
            else if(parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity);
            }
        }

        /// <summary>
        /// Copies properties from an entity revision to a PackageMergeLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Reference to parent entity.</param>
        /// <param name="sourceEntity">Source entity revision, the one to copy properties from.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for search operations.</param>
        protected override void CopyFromEntityRevision( RiaSession session, PackageMergeLinkSimpleViewData resultViewData, Object parentEntity,
            PackageMergeLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
             
            // The revision path sets no OwnerEntityId, not even from parentEntity, so a revision
            // view keeps whatever owner value it already has.
            if( sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.PackageMerge != null)
                {
                if( sourceEntity.PackageMerge.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageMerge.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageMerge.Instance.StereoType.Name;
                }
                    // The id is taken from the revision's PackageMerge reference, by the same rule
                    // as in the entity path.
                    resultViewData.PackageMergeId = EntityService.GetEntityId( session, sourceEntity.PackageMerge);
                }
            }
        }

        /// <summary>
        /// View data service for PackageMergeLinkSimpleViewData.
        /// </summary>
        public PackageMergeLinkSimpleViewDataService()
        {
        }

    }
}
