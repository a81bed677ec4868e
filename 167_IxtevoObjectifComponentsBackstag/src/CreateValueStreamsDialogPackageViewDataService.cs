/*
 * Maps an IPackage to the package view data of the dialog's package tree, nesting sub-packages as
 * lazily loaded view-data collections. Depth and the supplied childCounts decide whether
 * sub-packages are loaded now or only counted. Stereotype hierarchy, owner path and owner id are
 * filled the same way as for backlog views.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    public class CreateValueStreamsDialogPackageViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogPackageViewData, IPackage>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogPackageViewData resultViewData, object parentEntity, IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<IPackage> targetPackages = new List<IPackage>();
            long? numberOfSubPackages = null;
            // Sub-packages are loaded when depth is above zero or no child count is known;
            // otherwise only the count is kept. Example: depth 0 with a known count of 5 leaves
            // targetPackages empty and numberOfSubPackages at 5.
            if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount(nameof(IPackage.Packages)).HasValue))
            {
                targetPackages = GetItems(session, sourceEntity.Packages, nameof(resultViewData.Packages), filter);
            }
            else if (sourceEntity != null)
            {
                numberOfSubPackages = childCounts.GetChildCount(nameof(IPackage.Packages));
            }

            if (sourceEntity != null)
            {
                // The stereotype hierarchy is read without a null check on StereoType, unlike the
                // id and name below.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                resultViewData.OwnerPath = CalculateOwnerPath(sourceEntity, sourceEntity.GetElementContext(session));
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1 and passed to the nested
                // collection.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityID = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityID);
                }

                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // At depth 0 the lazy collection gets the count and whatever was loaded: either
                // the full list with a null count, or an empty list with a known count. Deeper
                // levels get the loaded packages with depth, filter and grandchild counts.
                if (depth == 0)
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<CreateValueStreamsDialogPackageViewData>(
                        session,
                        numberOfSubPackages,
                        targetPackages);
                else
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<CreateValueStreamsDialogPackageViewData>(
                        session,
                        targetPackages,
                        depth,
                        filter,
                        grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no entity, only the owner id from the parent is recorded.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Same walk as in the backlog view service: owner names from just below the cap down to
        /// the direct owner, joined with backslashes, with " - " for unnamed owners and an empty
        /// string when none are collected.
        /// </summary>
        private string CalculateOwnerPath(IElement element, IElement upperCapElement)
        {
            if (element == null)
                return string.Empty;

            List<string> pathElements = new List<string>();
            for (IElement crawler = element.Owner; crawler != null && crawler != upperCapElement; crawler = crawler.Owner)
            {
                if (string.IsNullOrEmpty(crawler.Name))
                    pathElements.Add(" - ");
                else
                    pathElements.Add(crawler.Name);
            }
            if (pathElements.Count == 0)
                return string.Empty;

            pathElements.Reverse();
            return string.Join(@"\", pathElements);
        }
    }
}
