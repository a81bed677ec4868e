/*
 * Loads the resource-planning data of one organization and fills in the calendar links that the
 * tree query leaves unset. QueryResourceData runs a filtered tree query rooted at the
 * organization. It then copies each user's calendar from the loaded UserCalendars collection,
 * queries the calendars of every project user below the users, and finally queries the calendars
 * of the projects referred to by those project users and by the resource pools' requests. The last
 * step reads the ProjectUserCalendar values that the step before it assigns, so the three steps
 * must keep their order. GetProjectIdsOfOrganization is a separate raw SQL lookup of project ids
 * by owner-id prefix.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Reporting
{
    internal static class ResourcePlanningReportDataReader
    {
        #region Methods

        /// <summary>
        /// Returns the object the tree query produced, changed in place by the three follow-up
        /// steps. Nothing is kept between calls, so each call goes through the tree reader three
        /// times with the same session.
        /// </summary>
        internal static OrganizationResourceDataViewData
            QueryResourceData(RiaSession session, long organizationId)
        {
            // The root is the organization's entity id, and the filters from GetFilters narrow the
            // resource request and project-user rows loaded below it.
            var organizationResourceDataViewData =
                TreeQueryDataReader.QueryTreeViewData<OrganizationResourceDataViewData>(session,
                                                                                        TreeQueryDataReader
                                                                                            .GetEntityId
                                                                                            <Organization>(
                                                                                                organizationId),
                                                                                        GetFilters());
            // Needs no session because it only links data already loaded. It must run after the
            // tree query, since it reads Users and UserCalendars from that result.
            SetUserCalendars(organizationResourceDataViewData);
            QueryProjectUserCalendars(session, organizationResourceDataViewData);
            // Must stay after QueryProjectUserCalendars, because GetAllProjectEntityIds collects
            // project ids from the ProjectUserCalendar values that step assigns.
            QueryProjectCalendars(session, organizationResourceDataViewData);
            return organizationResourceDataViewData;
        }

        /// <summary>
        /// Builds two conditions of the same shape, one for resource request rows and one for
        /// project-user rows. Each compares, with !=, the ProjectKind enum of the project reached
        /// through its navigation path against ProjectKind.Project. Rows whose project is of kind
        /// Project are therefore excluded, and rows of any other kind are kept.
        /// </summary>
        private static List<Filter> GetFilters()
        {
            var filters = new List<Filter>();
            var createdFromProjectFilter = new QueryCondition
                                               {
                                                   PropertyKind = ViewAttributeKind.Normal.ToString(),
                                                   PropertyTypeKind = TreeQueryPropertyTypeKind.Enum.ToString(),
                                                   SqlOperator = "!=",
                                                   PropertyName = "ProjectKind",
                                                   NavigationPath = "ResourceRequest.Project",
                                                   Param = ProjectKind.Project.ToString(),
                                               };
            filters.Add(new Filter
                            {
                                ContextType = typeof (OrganizationResourceRequestDataViewData).FullName,
                                CollectionName = "*",
                                Condition = createdFromProjectFilter,
                            });

            var linkedToProjectFilter = new QueryCondition
                                            {
                                                PropertyKind = ViewAttributeKind.Normal.ToString(),
                                                PropertyTypeKind = TreeQueryPropertyTypeKind.Enum.ToString(),
                                                SqlOperator = "!=",
                                                PropertyName = "ProjectKind",
                                                NavigationPath = "ProjectUser.Project",
                                                Param = ProjectKind.Project.ToString(),
                                            };
            filters.Add(new Filter
                            {
                                ContextType = typeof (OrganizationUserProjectUserDataViewData).FullName,
                                CollectionName = "*",
                                Condition = linkedToProjectFilter,
                            });
            return filters;
        }

        /// <summary>
        /// Returns the ids of the Project rows whose IElement.HierarchicalOwnerId starts with the
        /// given string, found by joining Project to IElement on the shared id. The owner id is
        /// bound as a parameter, not written into the SQL text, and the appended % makes the LIKE a
        /// prefix match.
        /// </summary>
        internal static IList<long> GetProjectIdsOfOrganization(RiaSession session, string organizationHierarchicalOwnerId)
        {
            var queryProjectIdsOfOrganization = " Select IElement.IElementId From Project "
                                                        + " Inner Join IElement On Project.ID = IElement.IElementId "
                                                        + " Where IElement.HierarchicalOwnerId Like :ownerIdPattern";
            // List<long> needs the selected IElementId column to map to a long. The list is
            // returned as NHibernate gives it, with no further filtering or ordering.
            var projectIds = session.GetNHibernateSession().CreateSQLQuery(queryProjectIdsOfOrganization)
                                    .SetParameter("ownerIdPattern", organizationHierarchicalOwnerId + "%")
                                    .List<long>();

            return projectIds;
        }

        /// <summary>
        /// Matches users to calendars by the string EntityId.Id, so a user gets the UserCalendars
        /// item whose id equals its own.
        /// </summary>
        private static void SetUserCalendars(OrganizationResourceDataViewData organizationResourceDataViewData)
        {
            // ToDictionary throws ArgumentException if two calendar items share an id.
            var userCalendars =
                organizationResourceDataViewData.UserCalendars.Items.ToDictionary(uc => uc.EntityId.Id);
            foreach (var user in organizationResourceDataViewData.Users.Items)
            {
                UserCalendarViewData userCalendar;
                // A user with no matching calendar keeps whatever UserCalendar it already had.
                if (userCalendars.TryGetValue(user.EntityId.Id, out userCalendar))
                {
                    user.UserCalendar = userCalendar;
                }
            }
        }

        /// <summary>
        /// Collects every project user below every user, loads their calendars in one tree query,
        /// and attaches each result to the project user with the same id. Project users without a
        /// result are left unchanged.
        /// </summary>
        private static void QueryProjectUserCalendars(RiaSession session,
                                                      OrganizationResourceDataViewData organizationResourceDataViewData)
        {
            var projectUserEntityIds = GetAllProjectUserEntityIds(organizationResourceDataViewData);
            // Keyed by the calendar's EntityId.Id. A duplicate id in the result makes ToDictionary
            // throw.
            var projectUserCalendars =
                TreeQueryDataReader.QueryTreeViewData<ProjectUserCalendarViewData>(session,
                                                                                   projectUserEntityIds).
                    ToDictionary(cal => cal.EntityId.Id);
            foreach (var user in organizationResourceDataViewData.Users.Items)
            {
                foreach (var projectUser in user.ProjectUsers.Items)
                {
                    ProjectUserCalendarViewData projectUserCalendar;
                    if (projectUserCalendars.TryGetValue(projectUser.EntityId.Id, out projectUserCalendar))
                    {
                        projectUser.ProjectUserCalendar = projectUserCalendar;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds typed ProjectUser entity ids from the string ids of the loaded project users. A
        /// project user listed under more than one user is added once for each.
        /// </summary>
        private static List<EntityId> GetAllProjectUserEntityIds(
            OrganizationResourceDataViewData organizationResourceDataViewData)
        {
            var projectUserEntityIds = new List<EntityId>();
            foreach (var user in organizationResourceDataViewData.Users.Items)
            {
                foreach (var projectUser in user.ProjectUsers.Items)
                {
                    // long.Parse throws FormatException if an id is not a decimal number; for
                    // example "42" becomes ProjectUser id 42.
                    projectUserEntityIds.Add(TreeQueryDataReader.GetEntityId<ProjectUser>(long.Parse(projectUser.EntityId.Id)));
                }
            }
            return projectUserEntityIds;
        }

        /// <summary>
        /// Replaces ProjectCalendars with a new collection built from the query result, dropping
        /// anything the tree query had put there.
        /// </summary>
        private static void QueryProjectCalendars(RiaSession session,
                                                  OrganizationResourceDataViewData
                                                      organizationResourceDataViewData)
        {
            var projectEntityIds = GetAllProjectEntityIds(organizationResourceDataViewData);
            var projectCalendars =
                TreeQueryDataReader.QueryTreeViewData<ProjectCalendarViewData>(session,
                                                                               projectEntityIds);
            organizationResourceDataViewData.ProjectCalendars =
                new ViewDataCollection<ProjectCalendarViewData>(projectCalendars);
        }

        private static List<EntityId> GetAllProjectEntityIds(
            OrganizationResourceDataViewData organizationResourceDataViewData)
        {
            // Keyed by the string project id, so each project is queried once even when many
            // project users and requests point at it. The first EntityId seen for an id is the one
            // kept.
            var projectIds = new Dictionary<string, EntityId>();
            foreach (var user in organizationResourceDataViewData.Users.Items)
            {
                foreach (var projectUser in user.ProjectUsers.Items)
                {
                    // Project users whose calendar was not attached add nothing here.
                    if (projectUser.ProjectUserCalendar != null &&
                        !projectIds.ContainsKey(projectUser.ProjectUserCalendar.ProjectId.Id))
                    {
                        projectIds.Add(projectUser.ProjectUserCalendar.ProjectId.Id,
                                       projectUser.ProjectUserCalendar.ProjectId);
                    }
                }
            }
            // Resource requests add their projects too, so a project that has requests but no
            // loaded project-user calendar still gets a calendar.
            foreach (var resourcePool in organizationResourceDataViewData.ResourcePools.Items)
            {
                foreach (var resourceRequest in resourcePool.ResourceRequests.Items)
                {
                    if (!projectIds.ContainsKey(resourceRequest.ProjectId.Id))
                    {
                        projectIds.Add(resourceRequest.ProjectId.Id, resourceRequest.ProjectId);
                    }
                }
            }
            return projectIds.Values.ToList();
        }

        #endregion
    }
}
