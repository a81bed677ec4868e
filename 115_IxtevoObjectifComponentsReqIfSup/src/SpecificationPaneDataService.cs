/*
 * Builds the pane view data for a Specification: its name, its owning package, and its top-level
 * SpecHierarchy entries. Each top-level entry is turned into SpecHierarchyViewData through the
 * view data factory, and that service handles the entries nested below it.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecificationPaneDataService : EntityViewDataServiceBase<SpecificationPaneData, Specification>
    {
        /// <summary>
        /// Denne metode kaldes når der skal laves viewData ud fra en entity.
        /// Dvs. fx. når en acceptkontrol klient gerne vil have information om
        /// et element. Informationen i form af viewDataen sendes fra serveren til klienten.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SpecificationPaneData resultViewData, object parentEntity, Specification sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts empty so the collection query has a sequence to work on when there is no
            // specification.
            IEnumerable<SpecHierarchy> specHierarchies = new List<SpecHierarchy>();
            if (sourceEntity != null)
            {
                // Only the top-level entries that GetItems returns after applying the filter are
                // shown.
                specHierarchies = GetItems(session, sourceEntity.SpecHierarchies, "SpecHierarchies", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is 1 and are passed on to the
                // entry collection query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.SpecHierarchies = ViewDataServiceFactory.QueryViewDataCollection<SpecHierarchyViewData>(session, specHierarchies, depth, filter, grandChildCounts);

                //Owner
                if (sourceEntity.Package != null)
                {
                    // The owning package is the only owner this pane reports; without a package,
                    // OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                //End Owner
            }
            else if (parentEntity != null)
            {
                // With no specification, the parent's id is reported as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            //End Owner
        }
    }
}
