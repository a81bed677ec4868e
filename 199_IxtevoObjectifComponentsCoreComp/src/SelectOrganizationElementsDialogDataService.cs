/*
 * Fills the dialog data for choosing elements of an Organization: its Packages collection, loaded
 * lazily through the extending-entities mechanism, and the owner id. The remaining depth decides
 * how the packages are loaded. Above zero they are loaded with the filter only. Otherwise the
 * supplied ChildCounts is passed along and the Packages counts are kept. At exactly one, the
 * source's grandchild counts are also fetched and handed to the lazy collection. The class also
 * overrides the grandchild-count flag and CountGrandChildEntities, which delegates to
 * ChildCountService.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectOrganizationElementsDialogDataService : EntityViewDataServiceBase<SelectOrganizationElementsDialogData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationElementsDialogData resultViewData,
                                               object parentEntity, Organization sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<KeyValuePair<object, Type>> packageList = new List<KeyValuePair<object, Type>>();

            Dictionary<string, long> extensionChildrenCounts = null;
            // Example: at depth 2 the packages are loaded with the filter alone and
            // extensionChildrenCounts stays null. At depth 0 the same query also receives
            // childCounts, and the counts recorded for Packages are kept for the lazy collection.
            // A null source skips both branches and leaves packageList empty.
            if (sourceEntity != null && depth > 0)
            {
                packageList = ViewDataServiceFactory.LoadExtendingEntities<SelectOrganizationElementsDialogData>(session, "Packages", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // Depth limit reached, only count
                extensionChildrenCounts = childCounts.GetExtensionChildrenCounts("Packages");
                packageList = ViewDataServiceFactory.LoadExtendingEntities<SelectOrganizationElementsDialogData>(session, "Packages", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // Also retrieve the number of children of the child objects
                    // This method is not available when using ChildCounts, so we still need to use GrandChildCounts for this
                    // When using ChildCounts, it is always done in the LoadChildCounts method and not the CopyFromEntity method
                    EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentId);
                }

                // The list pairs each entity with a Type, and the items are requested as the
                // general ViewData. grandChildCounts is non-null only at depth 1, and
                // extensionChildrenCounts is non-null only when depth was not above zero.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, packageList, depth, filter, grandChildCounts, extensionChildrenCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override bool EnableCalculationOfGrandChildCountForLazyLoading { get { return true; } }
        /// <summary>
        /// Nothing is filtered or adjusted here; the entity id and child information go straight to
        /// ChildCountService.CountGrandChildElements.
        /// </summary>
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Create grandchildcounts, in this case, all child elements of the selected childs
            GrandChildCounts grandChildCounts = ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
            return grandChildCounts;
        }
    }
}
