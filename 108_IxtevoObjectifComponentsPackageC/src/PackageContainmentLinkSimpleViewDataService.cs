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
    /// This service copies components for PackageContainmentLinkSimpleViewData from PackageContainmentLink and PackageContainmentLinkRevision.
    /// It also creates components contained in PackageContainmentLinkSimpleViewData from components contained in 
    /// PackageContainmentLink and PackageContainmentLinkRevision.
    /// </summary>
    public class PackageContainmentLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<PackageContainmentLinkSimpleViewData, PackageContainmentLink, PackageContainmentLinkRevision>
    {
        /// <summary>
        /// Copies properties from an entity to a PackageContainmentLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Entity containing the entity.</param>
        /// <param name="sourceEntity">Source entity, the one to copy properties from.</param>
        /// <param name="entityType">Type of view data class to copy the entity to, may be same or base/super class type.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for lists in view data.</param>
        protected override void CopyFromEntity( RiaSession session, PackageContainmentLinkSimpleViewData resultViewData, Object parentEntity,
            PackageContainmentLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
             
            // A null source leaves routing unset and takes the owner id from the parent entity, if
            // there is one.
            if( sourceEntity != null)
            {
                // This link type carries only routing and owner; it has no stereotype or target id
                // to copy.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                // With no PackageDiagram the owner id stays unset; parentEntity is only used when
                // the source itself is null.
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
        /// Copies properties from an entity revision to a PackageContainmentLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Reference to parent entity.</param>
        /// <param name="sourceEntity">Source entity revision, the one to copy properties from.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for search operations.</param>
        protected override void CopyFromEntityRevision( RiaSession session, PackageContainmentLinkSimpleViewData resultViewData, Object parentEntity,
            PackageContainmentLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
             
            // Only routing is copied from a revision; the owner id is never set here, so callers
            // must not rely on it for revision views.
            if( sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
            }
        }

        /// <summary>
        /// View data service for PackageContainmentLinkSimpleViewData.
        /// </summary>
        public PackageContainmentLinkSimpleViewDataService()
        {
        }

    }
}
