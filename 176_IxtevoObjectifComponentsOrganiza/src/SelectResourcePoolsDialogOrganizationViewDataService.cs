/*
 * Builds one organization node of the select resource pools dialog tree: its name, stereotype
 * hierarchy, stereotype id and name, owner id and child nodes. Child organizations are narrowed to
 * the resource kind and mapped back to this same view data type, so the factory brings each of
 * them through this service in turn. Resource pools become
 * SelectResourcePoolsDialogResourcePoolViewData leaves. Each level repeats the walk for its own
 * resource-kind child organizations.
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
/// Class that handles creation of <see cref="SelectResourcePoolsDialogOrganizationViewData">viewdatas for nodes (select resource pools components)</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class SelectResourcePoolsDialogOrganizationViewDataService : EntityViewDataServiceBase<SelectResourcePoolsDialogOrganizationViewData, EntityComponent.Entities.Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectResourcePoolsDialogOrganizationViewData resultViewData, object parentEntity, EntityComponent.Entities.Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // sourceEntity will be null for a new element.

            IEnumerable<Organization> childOrganizations = new List<Organization>();
            // A null source marks a new element. Both child lists then stay empty, and only the
            // owner id can be set.
            if (sourceEntity != null)
            {
                childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            IEnumerable<ResourcePool> resourcePools = new List<ResourcePool>();
            if (sourceEntity != null)
            {
                resourcePools = GetItems(session, sourceEntity.ResourcePools, "ResourcePools", filter);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // Deferred filter: only children with OrganizationKind.Resource remain, so
            // organizations of other kinds, and everything below them, are left out of the dialog.
            childOrganizations = childOrganizations.Where(org => org.OrganizationKind == OrganizationKind.Resource);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1 and shared by both child collections.
                // Otherwise null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // Without a stereotype, the stereotype id and name stay unset.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Mapping the children to this same view data type is what makes the tree
                // recursive. Depth and filter are handed down exactly as received.
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<SelectResourcePoolsDialogOrganizationViewData>(session, childOrganizations, depth, filter, grandChildCounts);
                resultViewData.ResourcePools = ViewDataServiceFactory.QueryViewDataCollection<SelectResourcePoolsDialogResourcePoolViewData>(session, resourcePools, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For a new element, the owner is the parent it is created under.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
