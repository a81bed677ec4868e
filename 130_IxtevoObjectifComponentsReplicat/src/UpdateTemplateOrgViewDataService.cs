/*
 * Fills organization nodes for the template update view with the name, the template flag, the
 * stereotype hierarchy, the owner's id, and collections for child organizations and projects.
 * Children are fetched with GetItems under the current filters and converted by the view data
 * service factory. Child organizations become this same type, and projects become
 * UpdateTemplateProjectViewData. Grandchild counts are loaded only at depth 1 and shared by both
 * conversions. AppendAdditionalFilter adds one filter on the Projects collection whose condition
 * is the negated ProjectIsArchived predicate.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    public class UpdateTemplateOrgViewDataService : EntityViewDataServiceBase<UpdateTemplateOrgViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, UpdateTemplateOrgViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // create view data objects for all child items (will "recursively" invoke this method for them)
            IEnumerable<Organization> childOrganizations = new List<Organization>();
            if (sourceEntity != null)
            {
                childOrganizations = GetItems<Organization>(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
            }

            IEnumerable<Project> projects = new List<Project>();
            if (sourceEntity != null)
            {
                projects = GetItems<Project>(session, sourceEntity.Projects, "Projects", filter);
            }

            if (sourceEntity != null)
            {
                // IsTemplate is true only for OrganizationKind.TemplateOrganization.
                resultViewData.IsTemplate = sourceEntity.OrganizationKind == OrganizationKind.TemplateOrganization;
                // Called on StereoType only when one is assigned, like the id and name handling in
                // the other services.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandchildCounts = null;
                // Counts are fetched only for the top-level organization (depth 1); deeper levels
                // pass null to both child queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandchildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // Both collections get this organization's depth, filter list and grandchild
                // counts.
                resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<UpdateTemplateOrgViewData>(session, childOrganizations, depth, filter, grandchildCounts);
                resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<UpdateTemplateProjectViewData>(session, projects, depth, filter, grandchildCounts);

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

        /// <summary>
        /// Yields exactly one filter, built anew on each enumeration, and reads none of its
        /// arguments, alreadyExistingFilter included. The filter targets Project items in the
        /// Projects collection and negates the ProjectIsArchived predicate, so only projects that
        /// are not archived match it.
        /// </summary>
        protected override IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Organization sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
        {
            yield return new Filter("ArchivedProjectFilter")
            {
                CollectionName = "Projects",
                ContextType = typeof(Project).FullName,
                Condition = new PredicateCondition()
                {
                    PredicateType = "ProjectIsArchived",
                    Negate = true
                }
            };
        }
    }
}
