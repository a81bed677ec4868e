/*
 * Builds the simple view data for a package diagram from either a live diagram or one of its
 * revisions. Both copy methods follow the same path: when there is a source, they gather its four
 * child collections (package nodes, merge links, containment links and import links) through
 * GetItems under the given filter. They then copy the name and stereotype and convert each
 * collection into simple view data through ViewDataServiceFactory. Grandchild counts are fetched
 * only when depth is 1, and the one result is shared by all four collection queries. Only the
 * live-entity path sets an owner id, from the diagram's package or pattern or else from the parent
 * passed in.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// The generic arguments tie this view data type to the live diagram type and the revision type
    /// that the two overrides read.
    /// </summary>
    public class PackageDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<PackageDiagramSimpleViewData, PackageDiagram, PackageDiagramRevision>
    {
        /// <summary>
        /// Fills resultViewData in place and returns nothing; when both sourceEntity and
        /// parentEntity are null, nothing is written.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageDiagramSimpleViewData resultViewData, object parentEntity,
            PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            #region Work begins here

            // Each collection starts as an empty list, so the factory calls below receive an empty
            // sequence rather than null when there is no source.
            IEnumerable<PackageNode> currentPackageNodes = new List<PackageNode>();
            if (sourceEntity != null)
            {
                var localEntityPackageNodes = sourceEntity.PackageNodes;
                // The string names the collection for GetItems; the same filter set is passed to
                // all four collections and again to the factory calls.
                currentPackageNodes = GetItems(session, localEntityPackageNodes, "PackageNodes", filter);
            }
            IEnumerable<PackageMergeLink> currentPackageMergeLinks = new List<PackageMergeLink>();
            if (sourceEntity != null)
            {
                var localEntityPackageMergeLinks = sourceEntity.PackageMergeLinks;
                currentPackageMergeLinks = GetItems(session, localEntityPackageMergeLinks, "PackageMergeLinks", filter);
            }
            IEnumerable<PackageContainmentLink> currentPackageContainmentLinks = new List<PackageContainmentLink>();
            if (sourceEntity != null)
            {
                var localEntityPackageContainmentLinks = sourceEntity.PackageContainmentLinks;
                currentPackageContainmentLinks = GetItems(session, localEntityPackageContainmentLinks, "PackageContainmentLinks", filter);
            }
            IEnumerable<PackageImportLink> currentPackageImportLinks = new List<PackageImportLink>();
            if (sourceEntity != null)
            {
                var localEntityPackageImportLinks = sourceEntity.PackageImportLinks;
                currentPackageImportLinks = GetItems(session, localEntityPackageImportLinks, "PackageImportLinks", filter);
            }
            #endregion
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1; at any other depth grandChildCounts stays
                // null for all four factory calls.
                if (depth == 1)
                {
                    // GetGrandChildCounts works from an EntityId, so the diagram's id is resolved
                    // first.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                #region Resultdata attribute copying
                resultViewData.Name = sourceEntity.Instance.Name;
                // Stereotype fields are assigned only when a stereotype exists; otherwise
                // StereoTypeId and StereoTypeName keep whatever resultViewData already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Every collection is converted with the same depth, filter and counts; at depth 1
                // the four calls share the single counts object fetched above.
                resultViewData.SimplePackageNodes = ViewDataServiceFactory.QueryViewDataCollection<PackageNodeSimpleViewData>(session, currentPackageNodes, depth, filter, grandChildCounts);

                resultViewData.SimplePackageMergeLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkSimpleViewData>(session, currentPackageMergeLinks, depth, filter, grandChildCounts);

                resultViewData.SimplePackageContainLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageContainmentLinkSimpleViewData>(session, currentPackageContainmentLinks, depth, filter, grandChildCounts);

                resultViewData.SimplePackageImportLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkSimpleViewData>(session, currentPackageImportLinks, depth, filter, grandChildCounts);
                #endregion

                #region Resultdata reference copying
                // The package wins when both are set; the pattern is used only without a package,
                // and with neither the owner id is not assigned.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
                #endregion
            }
            else if (parentEntity != null)
            {
                // With no source entity, the owner id taken from the caller's parent is the only
                // value written.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Follows the same collection and attribute steps as CopyFromEntity but writes no owner
        /// id, so a null sourceEntity leaves resultViewData unchanged whatever parentEntity holds.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageDiagramSimpleViewData resultViewData, object parentEntity,
            PackageDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            #region Work begins here

            // Revision collections hold the revision types of nodes and links but are converted
            // into the same simple view data types as the live path.
            IEnumerable<PackageNodeRevision> currentPackageNodes = new List<PackageNodeRevision>();
            if (sourceEntity != null)
            {
                var localEntityPackageNodes = sourceEntity.PackageNodes;
                currentPackageNodes = GetItems(session, localEntityPackageNodes, "PackageNodes", filter);
            }
            IEnumerable<PackageMergeLinkRevision> currentPackageMergeLinks = new List<PackageMergeLinkRevision>();
            if (sourceEntity != null)
            {
                var localEntityPackageMergeLinks = sourceEntity.PackageMergeLinks;
                currentPackageMergeLinks = GetItems(session, localEntityPackageMergeLinks, "PackageMergeLinks", filter);
            }
            IEnumerable<PackageContainmentLinkRevision> currentPackageContainmentLinks = new List<PackageContainmentLinkRevision>();
            if (sourceEntity != null)
            {
                var localEntityPackageContainmentLinks = sourceEntity.PackageContainmentLinks;
                currentPackageContainmentLinks = GetItems(session, localEntityPackageContainmentLinks, "PackageContainmentLinks", filter);
            }
            IEnumerable<PackageImportLinkRevision> currentPackageImportLinks = new List<PackageImportLinkRevision>();
            if (sourceEntity != null)
            {
                var localEntityPackageImportLinks = sourceEntity.PackageImportLinks;
                currentPackageImportLinks = GetItems(session, localEntityPackageImportLinks, "PackageImportLinks", filter);
            }
            #endregion
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Same depth-1 rule as the live path, with the id resolved from the revision
                // object.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                #region Resultdata attribute copying
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                resultViewData.SimplePackageNodes = ViewDataServiceFactory.QueryViewDataCollection<PackageNodeSimpleViewData>(session, currentPackageNodes, depth, filter, grandChildCounts);

                resultViewData.SimplePackageMergeLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkSimpleViewData>(session, currentPackageMergeLinks, depth, filter, grandChildCounts);

                resultViewData.SimplePackageContainLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageContainmentLinkSimpleViewData>(session, currentPackageContainmentLinks, depth, filter, grandChildCounts);

                resultViewData.SimplePackageImportLinks = ViewDataServiceFactory.QueryViewDataCollection<PackageImportLinkSimpleViewData>(session, currentPackageImportLinks, depth, filter, grandChildCounts);
                #endregion
            }
        }
    }
}
