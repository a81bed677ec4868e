/*
 * Builds read-only comparison view data for a package tree: technical name, path, source files,
 * sub packages and owner id. Sub packages are loaded lazily. At depth zero, when the caller
 * already knows how many sub packages there are, the service does not load them and passes on only
 * that count. Source files and nested packages are turned into view data by the view data service
 * factory, with grandchild counts fetched at depth one and handed down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageComparisonViewDataService :
        EntityViewDataServiceBase<PackageComparisonViewData, IPackage>
    {
        /// <summary>
        /// An example of the sub package decision: at depth 0 with a known "SubPackages" count of
        /// 5, no packages are loaded and the lazy collection gets only the count 5. At depth 0 with
        /// no known count, the packages are loaded and the count stays null. At depth 2 they are
        /// loaded and their view data is built at depth 1.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageComparisonViewData resultViewData, object parentEntity, IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // depth - 1 is clamped at zero, so children of a depth 0 package never get a negative
            // depth.
            int grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<IPackage> subPackages = new List<IPackage>();
            long? subPackagesChildCount = null;
            #region Connected To Entity
            if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("SubPackages").HasValue))
            {
                subPackages = GetItems(session, sourceEntity.Packages, "Packages", filter);
            }
            #endregion
            #region Not Connected To Entity
            else if (sourceEntity != null)
            {
                subPackagesChildCount = childCounts.GetChildCount("SubPackages");
            }
            #endregion
            if (sourceEntity != null)
            {
                #region GetChildCounts
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth one; at any other depth null is
                // passed to both collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                #endregion

                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                resultViewData.Path = sourceEntity.Path;
                resultViewData.IsRelativePath = sourceEntity.IsRelativePath;
                #region SourceFiles
                System.Collections.Generic.IEnumerable<SourceFile> sourceFiles = GetItems(session, sourceEntity.SourceFiles, "SourceFiles", filter);
                // Source files are queried at the package's own depth, not at grandChildDepth, and
                // pass through the same filter.
                resultViewData.SourceFiles = ViewDataServiceFactory.QueryViewDataCollection<SourceFileComparisonViewData>(session, sourceFiles, depth, filter, grandChildCounts);
                #endregion
                #region SubPackages
                if (depth == 0)
                {
                    resultViewData.SubPackages = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageComparisonViewData>(session, subPackagesChildCount, subPackages);
                }
                else
                {
                    resultViewData.SubPackages = ViewDataServiceFactory.QueryLazyViewDataCollection<PackageComparisonViewData>(session, subPackages, grandChildDepth, filter, grandChildCounts);
                }
                #endregion
                #region OwnerId
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                #endregion

            }
            else
            {
                #region OwnerId
                // Without a source entity, only the owner id is set, taken from the parent when
                // there is one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                #endregion

            }
        }
    }


}
