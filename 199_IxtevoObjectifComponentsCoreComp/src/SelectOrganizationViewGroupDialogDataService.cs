/*
 * Builds the view data for a dialog that selects a view group from an organization. The
 * organization itself becomes a nested SelectViewGroupDialogOrganizationRootViewData in
 * OrganizationElement, and the outer view data only adds the owner ID. Without an organization,
 * the nested element is initialised from the parent instead of being queried.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class SelectOrganizationViewGroupDialogDataService : EntityViewDataServiceBase<SelectOrganizationViewGroupDialogData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationViewGroupDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }

                // The nested element is queried for the same organization with the unchanged
                // entity type, depth and filter, so it is not one level shallower.
                resultViewData.OrganizationElement = ViewDataServiceFactory.QueryViewData<SelectViewGroupDialogOrganizationRootViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives parentEntity, because there is no organization to query.
                resultViewData.OrganizationElement = ViewDataServiceFactory.InitViewData<SelectViewGroupDialogOrganizationRootViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
    }
}
