/*
 * Looks up a user's stored project and organization settings. Settings are kept as generic
 * IDomainElement rows. Each query joins the element's DomainElementProperties and keeps rows that
 * meet three tests: the key property (ProjectUuid or OrganizationUuid) has the requested value as
 * text, the SubtypeName is the settings wrapper's full type name, and the Owner is the given user.
 * The hits are then wrapped in ProjectSettings or OrganizationSettings bound to the same session.
 * Single-key overloads return one wrapper or null, and list overloads return a dictionary keyed by
 * the wrapper's UUID string. Null arguments give null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    public static class DatabaseUserExtensions
    {
        /// <summary>
        /// This overload takes the project's Uuid and defers to the Guid overload, so both run the
        /// same query.
        /// </summary>
        public static ProjectSettings GetProjectSettings(this DatabaseUser databaseUser, RiaSession session, Project contextProject)
        {
            if (databaseUser == null || session == null || contextProject == null)
            {
                return null;
            }
            return databaseUser.GetProjectSettings(session, contextProject.Uuid);
        }

        /// <summary>
        /// A Guid cannot be null, so only the user and session are checked here.
        /// </summary>
        public static ProjectSettings GetProjectSettings(this DatabaseUser databaseUser, RiaSession session, Guid contextProjectUuid)
        {
            if (databaseUser == null || session == null)
            {
                return null;
            }

            // The alias restrictions apply to one joined property row, so a match needs a single
            // property whose name is ProjectUuid and whose text equals the Guid's default ToString
            // form (lowercase hex with hyphens). If several elements match, FirstOrDefault keeps
            // whichever the query returns first, because the criteria set no ordering.
            IDomainElement result = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.PropertyName", "ProjectUuid"))
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.ValueAsString", contextProjectUuid.ToString()))
                .Add(NHibernate.Criterion.Restrictions.Eq("SubtypeName", typeof(ProjectSettings).FullName))
                .Add(NHibernate.Criterion.Restrictions.Eq("Owner", databaseUser))
                .List<IDomainElement>().FirstOrDefault();

            if (result != null)
            {
                return new ProjectSettings(session, result);
            }
            return null;
        }

        /// <summary>
        /// In this batch form the caller's strings go into the IN list as given, unlike the Guid
        /// overloads. They must already match the stored text exactly, so a UUID in another case or
        /// format finds no row.
        /// </summary>
        public static Dictionary<string, ProjectSettings> GetProjectSettings(this DatabaseUser databaseUser, RiaSession session, List<string> contextProjectUuids)
        {
            if (databaseUser == null || session == null || contextProjectUuids == null)
            {
                return null;
            }

            IList<IDomainElement> result = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.PropertyName", "ProjectUuid"))
                .Add(NHibernate.Criterion.Restrictions.In("dep.ValueAsString", contextProjectUuids))
                .Add(NHibernate.Criterion.Restrictions.Eq("SubtypeName", typeof(ProjectSettings).FullName))
                .Add(NHibernate.Criterion.Restrictions.Eq("Owner", databaseUser))
                .List<IDomainElement>();

            // Keys come from each wrapper's ProjectUuid, not from the input list, so requested
            // UUIDs with no stored settings are simply absent. Dictionary.Add throws
            // ArgumentException if two matching elements for this user report the same
            // ProjectUuid.
            Dictionary<string, ProjectSettings> returnProjectSettings = new Dictionary<string, ProjectSettings>();
            foreach (IDomainElement item in result)
            {
                ProjectSettings projectSetting = new ProjectSettings(session, item);
                returnProjectSettings.Add(projectSetting.ProjectUuid, projectSetting);
            }
            return returnProjectSettings;
        }

        /// <summary>
        /// This is the organization counterpart of the Guid project lookup: the same join and owner
        /// filter, keyed on the OrganizationUuid property and the OrganizationSettings subtype
        /// name.
        /// </summary>
        public static OrganizationSettings GetOrganizationSettings(this DatabaseUser databaseUser, RiaSession session, Guid contextOrganizationUuid)
        {
            if (databaseUser == null || session == null)
            {
                return null;
            }

            IDomainElement result = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.PropertyName", "OrganizationUuid"))
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.ValueAsString", contextOrganizationUuid.ToString()))
                .Add(NHibernate.Criterion.Restrictions.Eq("SubtypeName", typeof(OrganizationSettings).FullName))
                .Add(NHibernate.Criterion.Restrictions.Eq("Owner", databaseUser))
                .List<IDomainElement>().FirstOrDefault();

            if (result != null)
            {
                return new OrganizationSettings(session, result);
            }
            return null;
        }

        /// <summary>
        /// This follows the same batch pattern as the project list overload. Organizations without
        /// stored settings are left out, and a duplicate OrganizationUuid among the hits makes
        /// Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, OrganizationSettings> GetOrganizationSettings(this DatabaseUser databaseUser, RiaSession session, List<string> contextOrganizationUuids)
        {
            if (databaseUser == null || session == null || contextOrganizationUuids == null)
            {
                return null;
            }

            IList<IDomainElement> result = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(NHibernate.Criterion.Restrictions.Eq("dep.PropertyName", "OrganizationUuid"))
                .Add(NHibernate.Criterion.Restrictions.In("dep.ValueAsString", contextOrganizationUuids))
                .Add(NHibernate.Criterion.Restrictions.Eq("SubtypeName", typeof(OrganizationSettings).FullName))
                .Add(NHibernate.Criterion.Restrictions.Eq("Owner", databaseUser))
                .List<IDomainElement>();

            Dictionary<string, OrganizationSettings> returnOrganizationSettings = new Dictionary<string, OrganizationSettings>();
            foreach (IDomainElement item in result)
            {
                OrganizationSettings organizationSetting = new OrganizationSettings(session, item);
                returnOrganizationSettings.Add(organizationSetting.OrganizationUuid, organizationSetting);
            }
            return returnOrganizationSettings;
        }
    }
}
