/*
 * Fills the organization nodes of the export dialog tree. Each node gets its name, its stereotype
 * id, name and hierarchy, its owner's id, and view data collections for its projects and child
 * organizations. The child entities are first fetched through GetItems with the current filters.
 * They are then converted by the view data service factory with the same depth and filters. At
 * depth 1, grandchild counts for this organization are loaded once and passed to both conversions.
 * When no organization is given, only the owner id is set, from the parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class ExportOrganizationDialogOrganizationViewDataService : EntityViewDataServiceBase<ExportOrganizationDialogOrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, ExportOrganizationDialogOrganizationViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // create view data objects for all child items (will "recursively" invoke this method for them)
            IEnumerable<Project> projects = new List<Project>();
            if (sourceEntity != null)
            {
                projects = GetItems<Project>(session, sourceEntity.Projects, "Projects", filter);
            }

            IEnumerable<Organization> childOrganizations = new List<Organization>();
            if (sourceEntity != null)
            {
                childOrganizations = GetItems<Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            if (sourceEntity != null)
            {
                // Called on StereoType only when one is assigned, like the null check done further
                // down.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandchildCounts = null;
                // Grandchild counts are loaded only for the top-level call (depth 1); at any
                // deeper level null is passed on to the child collections.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandchildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // The stereotype id and name are set only when a stereotype is assigned; otherwise
                // they keep their defaults.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Both child collections receive the same depth, filter list and grandchild counts
                // taken for this organization.
                resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<ExportOrganizationDialogProjectViewData>(session, projects, depth, filter, grandchildCounts);
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<ExportOrganizationDialogOrganizationViewData>(session, childOrganizations, depth, filter, grandchildCounts);

                // set parent id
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
    }
}
