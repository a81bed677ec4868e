/*
 * Maps geographical regions and their stored revisions to GeographicalRegionViewData, and writes
 * edited view data back to the entity. Both read paths copy the name, culture and default
 * webservice URL. They then pass the region's yearly holidays through GetItems with the caller's
 * filter, and ViewDataServiceFactory turns them into child view data at the same depth. Only the
 * live-entity path sets IsInUse and the owner id. Writing copies the three scalar fields, saves
 * the region, and then reconciles its owned holiday list against the view data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class GeographicalRegionViewDataService : EntityAndRevisionViewDataServiceBase<GeographicalRegionViewData, GeographicalRegion, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GeographicalRegionRevision>
    {
        protected override void CopyFromEntity(RiaSession session, GeographicalRegionViewData resultViewData, object parentEntity, GeographicalRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // A region counts as in use when at least one user, organization or project
                // references it; any one non-empty collection is enough.
                resultViewData.IsInUse = sourceEntity.Users.Count > 0 || sourceEntity.Organizations.Count > 0 || sourceEntity.Projects.Count > 0;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are loaded only at depth 1; at any other depth null is passed,
                // so the factory gets no counts for the holiday children.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Culture = sourceEntity.Culture;
                resultViewData.DefaultWebserviceAccessUrl = sourceEntity.DefaultWebserviceAccessUrl;

                var yearlyHolidayItems = GetItems(session, sourceEntity.YearlyHolidays, "YearlyHolidays", filter);
                resultViewData.YearlyHolidays = ViewDataServiceFactory.QueryViewDataCollection<YearlyHolidaysViewData>(session, yearlyHolidayItems, depth, filter, grandChildCounts);

                // The owner id is left unset when there is no parent entity, as for a root-level
                // query.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, GeographicalRegion targetEntity, GeographicalRegionViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Culture = sourceViewData.Culture;
            targetEntity.DefaultWebserviceAccessUrl = sourceViewData.DefaultWebserviceAccessUrl;
            // The region is saved before its holidays go to SaveOwnedEntityList, so the list is
            // saved against a region already in the session.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.YearlyHolidays, sourceViewData.YearlyHolidays);
        }

        protected override GeographicalRegion CreateEntity(RiaSession session, object parentEntity)
        {
            // The new region is not linked to the parent entity.
            return new GeographicalRegion();
        }

        protected override void CopyFromEntityRevision(RiaSession session, GeographicalRegionViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GeographicalRegionRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Mirrors CopyFromEntity for a revision, but sets neither IsInUse nor OwnerEntityId.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Culture = sourceEntity.Culture;
                resultViewData.DefaultWebserviceAccessUrl = sourceEntity.DefaultWebserviceAccessUrl;

                var yearlyHolidayItems = GetItems(session, sourceEntity.YearlyHolidays, "YearlyHolidays", filter);
                resultViewData.YearlyHolidays = ViewDataServiceFactory.QueryViewDataCollection<YearlyHolidaysViewData>(session, yearlyHolidayItems, depth, filter, grandChildCounts);
            }
        }

    }
}
