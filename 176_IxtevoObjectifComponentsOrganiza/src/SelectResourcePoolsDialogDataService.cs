/*
 * Builds the top-level data of the select resource pools dialog from an organization: its name,
 * its child organizations of the resource kind, and its resource pools. The factory turns each
 * child into child view data. Child organization rows use
 * SelectResourcePoolsDialogOrganizationViewData, whose service repeats this walk for its own
 * children, so the dialog receives a tree of organizations and pools.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Class that handles creation of <see cref="SelectResourcePoolsDialogData">viewdatas for select resource pools dialog</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class SelectResourcePoolsDialogDataService : EntityViewDataServiceBase<SelectResourcePoolsDialogData, EntityComponent.Entities.Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectResourcePoolsDialogData resultViewData, object parentEntity, EntityComponent.Entities.Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // sourceEntity will be null for a new element.

            IEnumerable<Organization> childOrganizations = new List<Organization>();
            // Both child lists are read only for an existing organization. A new element keeps the
            // empty lists.
            if (sourceEntity != null)
            {
                childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            IEnumerable<ResourcePool> resourcePools = new List<ResourcePool>();
            if (sourceEntity != null)
            {
                resourcePools = GetItems(session, sourceEntity.ResourcePools, "ResourcePools", filter);
            }

            // Only organizations whose kind is Resource are kept. Where is deferred, so this check
            // runs when the factory enumerates the list.
            childOrganizations = childOrganizations.Where(org => org.OrganizationKind == OrganizationKind.Resource);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed with both child
                // collections. At any other depth null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<SelectResourcePoolsDialogOrganizationViewData>(session, childOrganizations, depth, filter, grandChildCounts);
                resultViewData.ResourcePools = ViewDataServiceFactory.QueryViewDataCollection<SelectResourcePoolsDialogResourcePoolViewData>(session, resourcePools, depth, filter, grandChildCounts);
                // The owner id comes from the organization's owner when one is set. For a new
                // element it comes from the parent instead.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
