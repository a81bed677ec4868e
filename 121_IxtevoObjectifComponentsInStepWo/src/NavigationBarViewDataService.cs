/*
 * Builds the navigation bar view data for a project: its public and private view groups, filtered
 * for the session user, plus that user's navigation bar settings. CopyFromEntity first loads any
 * extending entries for each collection. It then appends the groups chosen by InitPublicViewGroups
 * and InitPrivateViewGroups, and only after that queries both collections into view data.
 * CreateEntity attaches a new project to an organization or an owning element, unwrapping domain
 * entity wrappers first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
    /// <summary>
    /// Data service for the 'NavigationBarViewData' view data.
    /// </summary>
    public class NavigationBarViewDataService : EntityViewDataServiceBase<NavigationBarViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, NavigationBarViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Settings are queried one level below the bar and clamped at zero, so depth 2 gives 1
            // and depth 0 stays 0 instead of becoming -1.
            int navigationBarSettingsDepth = Math.Max(0, depth - 1);

            NavigationBarSettings navigationBarSettings = null;
            // Starts as an empty list so that, without a project, the collection queries still
            // receive an empty sequence rather than null.
            IEnumerable<KeyValuePair<object, Type>> publicViewGroups = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                publicViewGroups = ViewDataServiceFactory.LoadExtendingEntities<NavigationBarViewData>(session, nameof(NavigationBarViewData.PublicViewGroups), sourceEntity, filter);
            }

            IEnumerable<KeyValuePair<object, Type>> privateViewGroups = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                privateViewGroups = ViewDataServiceFactory.LoadExtendingEntities<NavigationBarViewData>(session, nameof(NavigationBarViewData.PrivateViewGroups), sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                var dbUser = session.GetDatabaseUser();
                var projUser = dbUser.GetProjectUser(sourceEntity);
                // Without a project user, no current project user id or settings are set, and the
                // group helpers below fall back to their null cases.
                if (projUser != null)
                {
                    resultViewData.CurrentProjectUserId = EntityService.GetEntityId(session, projUser);
                    // Only the first settings record is used; with none, settings stay null and
                    // the NavigationBarSettings property is never assigned.
                    navigationBarSettings = projUser.GetNavigationBarSettings(session).FirstOrDefault();
                }

                ((List<KeyValuePair<object, Type>>)publicViewGroups).AddRange(InitPublicViewGroups(sourceEntity, dbUser, projUser));
                ((List<KeyValuePair<object, Type>>)privateViewGroups).AddRange(InitPrivateViewGroups(projUser));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth exactly 1 and shared by both
                // collection queries; at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.PublicViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, publicViewGroups, depth, filter, grandChildCounts);
                resultViewData.PrivateViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, privateViewGroups, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no project, the owner id falls back to the parent entity, if one was given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            if (navigationBarSettings != null)
            {
                resultViewData.NavigationBarSettings = ViewDataServiceFactory.QueryViewData<NavigationBarSettingsViewData>(session, navigationBarSettings, navigationBarSettingsDepth, filter);
            }
        }

        /// <summary>
        /// Private groups are all of the project user's own view groups, each paired with
        /// ViewGroupViewData as its view data type; with no project user the result is empty.
        /// </summary>
        private IEnumerable<KeyValuePair<object, Type>> InitPrivateViewGroups(ProjectUser projectUser)
        {
            return projectUser != null
                       ? projectUser.ViewGroups.Select(cur => new KeyValuePair<object, Type>(cur, typeof(ViewGroupViewData)))
                       : Enumerable.Empty<KeyValuePair<object, Type>>();
        }

        /// <summary>
        /// A user with no project user, or with no group memberships, sees every group when the
        /// project is a template or they are admin in this context. Otherwise a project user sees
        /// unrestricted groups, plus restricted groups whose linked project groups include one they
        /// belong to, directly or recursively. Anyone else sees none. Groups the project user
        /// marked hidden are then removed.
        /// </summary>
        private IEnumerable<KeyValuePair<object, Type>> InitPublicViewGroups(Project sourceEntity, DatabaseUser databaseUser, ProjectUser projectUser)
        {
            var viewGroupsToShow = new List<ViewGroup>();

            if ((projectUser == null || projectUser.MemberOfGroup.Count == 0)
                && (sourceEntity.ProjectKind == ProjectKind.TemplateProject || databaseUser.IsAdminInContext(sourceEntity, projectUser)))
            {
                viewGroupsToShow.AddRange(sourceEntity.ViewGroups);
            }
            else if (projectUser != null)
            {
                foreach (var viewGroup in sourceEntity.ViewGroups)
                {
                    // A group with no linked project groups is shown to every project user
                    // reaching this loop.
                    if (viewGroup.ViewGroupProjectGroups.Count > 0)
                    {
                        if (!viewGroup.ViewGroupProjectGroups.Any(viewGroupProjectGroupRship => projectUser.IsMemberOfGroupRecursive(viewGroupProjectGroupRship.ProjectGroup)))
                        {
                            continue;
                        }
                    }

                    viewGroupsToShow.Add(viewGroup);
                }
            }

            IEnumerable<ViewGroup> faltered = viewGroupsToShow;
            if (projectUser != null)
            {
                // Drops groups for which the project user has an IsHidden relationship; the filter
                // is deferred until the result is enumerated.
                faltered = viewGroupsToShow.Where(viewGroup => !projectUser.ViewGroupUserRelationships.Any(cur => cur.ViewGroup == viewGroup && cur.IsHidden));
            }
            return faltered.Select(cur => new KeyValuePair<object, Type>(cur, typeof(ViewGroupViewData)));
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, NavigationBarViewData sourceViewData)
        {
            // No values are copied from the view data; the project is only saved or updated in the
            // session.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An organization parent becomes the new project's ParentOrganization, and an element
        /// parent receives it as an owned element. A wrapper is unwrapped and the call repeats on
        /// the wrapped instance. Any other parent type yields null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project sourceEntity = null;
            switch (parentEntity)
            {
                case Organization _:
                {
                    var parentOrganization = (Organization)parentEntity;
                    sourceEntity = new Project {ParentOrganization = parentOrganization};
                    break;
                }

                case IElement _:
                {
                    var parent = (IElement)parentEntity;
                    sourceEntity = new Project();
                    parent.AddItemToOwnedElements(sourceEntity);
                    break;
                }

                default:
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    {
                        sourceEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                    }
                    break;
            }

            return sourceEntity;
        }
    }
}
