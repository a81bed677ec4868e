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
    /// This service copies components for PackageImportLinkSimpleViewData from PackageImportLink and PackageImportLinkRevision.
    /// It also creates components contained in PackageImportLinkSimpleViewData from components contained in 
    /// PackageImportLink and PackageImportLinkRevision.
    /// </summary>
    public class PackageImportLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<PackageImportLinkSimpleViewData, PackageImportLink, PackageImportLinkRevision>
    {
        /// <summary>
        /// Copies properties from an entity to a PackageImportLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Entity containing the entity.</param>
        /// <param name="sourceEntity">Source entity, the one to copy properties from.</param>
        /// <param name="entityType">Type of view data class to copy the entity to, may be same or base/super class type.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for lists in view data.</param>
        protected override void CopyFromEntity( RiaSession session, PackageImportLinkSimpleViewData resultViewData, Object parentEntity,
            PackageImportLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
             
            // A null source sets only the owner id from the parent entity; every other field keeps
            // its default.
            if( sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.PackageImport != null)
                {
                // Unlike the merge link, the stereotype is read directly from the PackageImport
                // wrapper, not through Instance.
                if( sourceEntity.PackageImport.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageImport.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageImport.StereoType.Name;
                }
                    // PackageImportId is set whether or not a stereotype exists, so a missing
                    // stereotype never hides the import reference.
                    resultViewData.PackageImportId = EntityService.GetEntityId( session, sourceEntity.PackageImport);
                }

                // With no diagram the owner id stays unset, even when parentEntity is given.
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
        /// Copies properties from an entity revision to a PackageImportLinkSimpleViewData.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to copy properties to.</param>
        /// <param name="parentEntity">Reference to parent entity.</param>
        /// <param name="sourceEntity">Source entity revision, the one to copy properties from.</param>
        /// <param name="depth">Depth of current hierarchy.</param>
        /// <param name="filter">Filters for search operations.</param>
        protected override void CopyFromEntityRevision( RiaSession session, PackageImportLinkSimpleViewData resultViewData, Object parentEntity,
            PackageImportLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
             
            // The revision path copies routing and import data by the same rules as the entity
            // path, but never sets OwnerEntityId.
            if( sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if( sourceEntity.PackageImport != null)
                {
                // StereoType is read on the revision's PackageImport wrapper itself, matching the
                // entity path.
                if( sourceEntity.PackageImport.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId( session, sourceEntity.PackageImport.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.PackageImport.StereoType.Name;
                }
                    resultViewData.PackageImportId = EntityService.GetEntityId( session, sourceEntity.PackageImport);
                }
            }
        }

        /// <summary>
        /// View data service for PackageImportLinkSimpleViewData.
        /// </summary>
        public PackageImportLinkSimpleViewDataService()
        {
        }

    }
}
