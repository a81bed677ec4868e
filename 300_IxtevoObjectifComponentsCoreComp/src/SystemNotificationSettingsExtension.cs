/*
 * Finds the SystemNotificationSettings owned by a database user or by a project group. Each method
 * queries domain elements through the session's NHibernate session, filtering on SubtypeName equal
 * to that wrapper's full type name and on Owner equal to the given entity, then wraps the first
 * match. Both return null when there is no owner or no match.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
    public static class SystemNotificationSettingsExtension
    {
        public static SystemNotificationSettings GetSystemNotificationSettingsOfDatabaseUser(this DatabaseUser databaseUser, RiaSession session)
        {
            // A null user returns null at once, without running a query.
            if (databaseUser == null)
            {
                return null;
            }

            // The criteria query has no ordering, so if several elements match, whichever row
            // comes first in the list is used.
            IDomainElement domainElement = session
                                               .GetNHibernateSession()
                                               .CreateCriteria<IDomainElement>()
                                               .Add(Restrictions.Eq("SubtypeName", typeof(SystemNotificationSettings).FullName))
                                               .Add(Restrictions.Eq("Owner", databaseUser))
                                               .List<IDomainElement>()
                                               .FirstOrDefault();

            if (domainElement != null)
            {
                // The found element is wrapped in a new SystemNotificationSettings bound to the
                // same session.
                return new SystemNotificationSettings(session, domainElement);
            }
            return null;
        }

        public static SystemNotificationSettings GetSystemNotificationSettingsOfProjectGroup(this ProjectGroup projectGroup, RiaSession session)
        {
            // A null group returns null without querying, as in the database-user method.
            if (projectGroup == null)
            {
                return null;
            }

            IDomainElement domainElement = session
                                               .GetNHibernateSession()
                                               .CreateCriteria<IDomainElement>()
                                               .Add(Restrictions.Eq("SubtypeName", typeof(SystemNotificationSettings).FullName))
                                               .Add(Restrictions.Eq("Owner", projectGroup))
                                               .List<IDomainElement>()
                                               .FirstOrDefault();

            if (domainElement != null)
            {
                return new SystemNotificationSettings(session, domainElement);
            }
            return null;
        }
    }
}
