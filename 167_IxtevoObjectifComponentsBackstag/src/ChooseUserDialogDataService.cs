/*
 * Builds the data for a dialog that picks users to add to a project, and creates projects under a
 * parent. CopyFromEntity gets candidate users through GetUsers, which loads every user or, in demo
 * mode for non-administrators, only the users of the caller's organization tree through
 * GetChildUsersRecursive. FilterUsers then drops disabled users and current project members. The
 * owner id comes from the project's owner, or from the parent when no project is given.
 * CreateEntity attaches a new project to an organization or element parent, and unwraps wrapper
 * parents first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ChooseUserDialogDataService : EntityViewDataServiceBase<ChooseUserDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, ChooseUserDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<User> availableUsers = new List<User>();

            // This is safe to call before the null checks because GetUsers returns an empty
            // sequence for a null project, so a missing project leaves the available list empty.
            availableUsers = GetUsers(session, sourceEntity);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no project, the parent's id fills OwnerEntityId. When both the project and
                // the parent are null, nothing is set here.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The users become AvailableUserViewData items at the same depth, with the caller's
            // filter passed along.
            resultViewData.AvailableUsers = ViewDataServiceFactory.QueryViewDataCollection<AvailableUserViewData>(session, availableUsers, depth, filter);
        }

        /// <summary>
        /// Reads the ServiceMode app setting, and only a value equal to Demo in any letter case,
        /// such as demo or DEMO, gives true. A missing key makes AppSettingsReader throw, and the
        /// catch turns that, or any other read error, into false.
        /// </summary>
        private bool IsDemoMode()
        {
            try
            {
                var appSettingsReader = new AppSettingsReader();
                var serviceMode = (string)appSettingsReader.GetValue("ServiceMode", typeof(string));
                return !string.IsNullOrEmpty(serviceMode) && serviceMode.Equals("Demo", StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private IEnumerable<User> GetUsers(RiaSession session, Project project)
        {
            if (project == null)
            {
                return Enumerable.Empty<User>();
            }

            var sessionUser = session.GetDatabaseUserOrDefault();
            if (sessionUser == null)
            {
                return Enumerable.Empty<User>();
            }

            // Administrators, and every user when not in demo mode, get all User rows from the
            // NHibernate session. The cast throws InvalidCastException unless the platform session
            // is an NHibernateSession.
            if (sessionUser.IsAdministrator || !IsDemoMode())
            {
                var criteria = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateCriteria(typeof(User));

                return FilterUsers(criteria.List<User>(), project);
            }

            // Non-administrators in demo mode are limited to users of their own organization and
            // every organization below it. A missing session user gives no candidates.
            var sessionActualUser = session.GetSessionUserOrDefault();
            if (sessionActualUser == null)
            {
                return Enumerable.Empty<User>();
            }

            return FilterUsers(GetChildUsersRecursive(sessionActualUser.ParentOrganization), project);
        }

        /// <summary>
        /// Keeps users whose database user is not disabled and whose id matches no ProjectUsers
        /// entry. For example, with members 3 and 5 and candidates 3, 4, 5 and 6, where 6 is
        /// disabled, the result is just 4. ToList evaluates the filter once, at this call.
        /// </summary>
        private IEnumerable<User> FilterUsers(IEnumerable<User> users, Project project)
        {
            if (users == null)
            {
                return Enumerable.Empty<User>();
            }

            if (project == null)
            {
                return users;
            }

            return users.Where(cur => !cur.DatabaseUser.IsDisabled && project.ProjectUsers.All(pu => pu.User.Id != cur.Id)).ToList();
        }

        /// <summary>
        /// Works depth first: an organization's own users come first, then each child's subtree in
        /// order. For A with user u1 and child B with user u2, the result is u1, u2. A user listed
        /// in two organizations appears twice.
        /// </summary>
        private IEnumerable<User> GetChildUsersRecursive(Organization organization)
        {
            if (organization == null)
            {
                return Enumerable.Empty<User>();
            }

            var users = new List<User>(organization.Users);
            foreach (var childOrganization in organization.ChildOrganizations)
            {
                users.AddRange(GetChildUsersRecursive(childOrganization));
            }

            return users;
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, ChooseUserDialogData sourceViewData)
        {
            // Only saves or updates the project through the session. No field is read from the
            // view data.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither an Organization, an IElement nor a domain
        /// wrapper. Organization is tested first, so a parent matching more than one branch gets an
        /// organization's project.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {   
            Project newEntity = null;

            if (parentEntity is Organization)
            {
                var currentOrganization = (Organization)parentEntity;
                newEntity = new Project();
                newEntity.ParentOrganization = currentOrganization;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;

                newEntity = new Project();
                parentElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursively handle wrapped entities by looking at domain object
                var wrapper = (Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity;
                // The recursion stops once an unwrapped instance is an organization or an element,
                // or falls through to null.
                newEntity = CreateEntity(session, wrapper.GetInstance());
            }

            return newEntity;
        }
    }
}
