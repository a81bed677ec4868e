/*
 * Builds OrgPackageViewData for a package tree and supplies an Organization's packages to other
 * view data types through an extension point. CopyFromEntity decides from depth and the
 * precomputed child counts whether child packages and extension children are loaded now or only
 * counted for lazy loading. It then copies name, sort kind, position, stereo type and element
 * state. The static LoadExtendingEntities answers extension-point lookups by matching the parent
 * view data type's full name and the extension point name, pairing each filtered package with
 * OrgPackageViewData.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class OrgPackageViewDataService : EntityViewDataServiceBase<OrgPackageViewData, IPackage>
    {
        protected override void CopyFromEntity(RiaSession session, OrgPackageViewData resultViewData, object parentEntity, IPackage sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var childDepth = System.Math.Max(0, depth - 1);
            IEnumerable<IPackage> orgPackage = new List<IPackage>();
            long? mayHaveChildPackages = null;
            if (sourceEntity != null)
            {
                // Children are loaded when depth is positive or no count for "Packages" is known.
                // At depth 0 with a known count, say 3, mayHaveChildPackages becomes 3 and
                // orgPackage stays empty, so the lazy collection is built from the count alone.
                if (depth > 0 || (childCounts.GetChildCount("Packages") == null))
                {
                    orgPackage = GetItems(session, sourceEntity.Packages, "Packages", filter);
                }
                else
                {
                    mayHaveChildPackages = childCounts.GetChildCount("Packages");
                }
            }
            // Both defaults are empty or null so the calls below always receive a sequence and,
            // except at depth 0, a null counts dictionary.
            IEnumerable<KeyValuePair<object, System.Type>> orgPackageAdditionalChildren = new List<KeyValuePair<object, System.Type>>();
            Dictionary<string, long> additionalChildornCountsDict = null;
            // With depth above 0 the extension children are loaded fully. At depth 0 the
            // per-extension counts are read and a count-aware load is used instead.
            if (sourceEntity != null && depth > 0)
            {
                orgPackageAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<OrgPackageViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // This dictionary is handed to the AdditionalChildren collection below; it stays
                // null whenever depth is above 0.
                additionalChildornCountsDict = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                orgPackageAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<OrgPackageViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // grandChildCounts is only fetched at depth 1 and is null at every other depth
                // when passed to the child collections.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                // PackageSortKind is copied as is, without being applied to the order of Packages
                // here.
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PackageSortKind = sourceEntity.PackageSortKind;
                // ElementPositionId and Position are left unset when the package has no
                // ElementPosition.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The element state view is queried with the same depth and filter as the package
                // itself.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                #region Additional_Child_Collections
                
                // At depth 0 only the count in mayHaveChildPackages is used (null when the
                // children were loaded instead). At other depths the loaded packages are converted
                // with depth, filter and the grand-child counts.
                if (depth == 0)
                {
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<OrgPackageViewData>(session, mayHaveChildPackages, orgPackage);
                    
                }
                else
                {
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<OrgPackageViewData>(session, orgPackage, depth, filter, grandChildCounts);
                }
                
                // Which count source applies depends on depth: at 0 only
                // additionalChildornCountsDict is set, at 1 only grandChildCounts, and above 1
                // both are null.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, orgPackageAdditionalChildren, depth, filter, grandChildCounts, additionalChildornCountsDict);
                #endregion
                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without a source entity the view data is a template for a new package: owner
                // from the parent and a freshly initialised element state.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Opts in to grand-child counting for lazy loading; the counts come from
        /// CountGrandChildEntities, which delegates to ChildCountService.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

            /// <summary>
            /// The method is an iterator, so GetItems runs only when the result is enumerated. Each
            /// block tests a different full type name, so at most one can yield. Any other
            /// combination, or a parent that is not an Organization, gives an empty sequence.
            /// </summary>
            public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session,
            System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The organization browser asks through the "AdditionalChildren" extension point;
            // every other view data type below asks through "Packages".
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas.OrganizationBrowserViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            // The remaining blocks repeat the same lookup for further parent view data types; each
            // yields the organization's packages filtered under the "Packages" key.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.OrganizationContextViewData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectOrganizationElementDialogData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectOrganizationElementsDialogData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectElementOrActivityFromProjectsOrgViewData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementOrgViewData" && extensionPointName == "Packages" && parentEntity is Organization)
            {
                foreach (var element in GetItems(session, ((Organization)parentEntity).Packages, "Packages", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(element, typeof (OrgPackageViewData));
                }
            }
        }
    }
}
