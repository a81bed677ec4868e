using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    public static class SettingsExtension
    {
        public static QueryInstanceSettings GetQueryInstanceSettings(this User user, RiaSession session, Guid instanceUuid)
        {
            return user.GetQueryInstanceSettings(session, instanceUuid.ToString());
        }

        public static QueryInstanceSettings GetQueryInstanceSettings(this User user, RiaSession session, string instanceUuidAsString)
        {
            // Finds the user's settings element whose QueryInstanceUuid property holds this text;
            // comparison is on the string, so its format must match the stored one.
            var domainElement = session
                .GetNHibernateSession()
                .CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(Restrictions.Eq("dep.PropertyName", "QueryInstanceUuid"))
                .Add(Restrictions.Eq("dep.ValueAsString", instanceUuidAsString))
                .Add(Restrictions.Eq("SubtypeName", typeof(QueryInstanceSettings).FullName))
                .Add(Restrictions.Eq("Owner", user))
                .List<IDomainElement>()
                .FirstOrDefault();

            // Null when the user has no saved settings for this instance.
            if (domainElement != null)
            {
                return new QueryInstanceSettings(session, domainElement);
            }
            return null;
        }
        
        /// <summary>
        /// Gets the information if getpage of riagridview should be used and what is the default pagesize.
        /// </summary>
        /// <returns>True if getpage of riagridview should be used, false if not.</returns>
        public static bool IsGridPagingEnabled(this QueryInstance queryInstance, out long defaultPageSize)
        {
            // If local settings are set, use this info to enable or disable getpage of riagridview
            if (queryInstance.GridPagingIsEnabled.HasValue)
            {
                // An explicit local setting wins; a missing page size defaults to 50.
                defaultPageSize = queryInstance.GridPagingDefaultSize ?? 50;
                return queryInstance.GridPagingIsEnabled.Value;
            }

            // Local settings are not set, use settings of project or organization to enable or disable
            var context = queryInstance.GetElementContext();
            var project = context as Project;
            if (project != null)
            {
                return project.IsGridPagingEnabled(out defaultPageSize);
            }

            var organization = context as Organization;
            if (organization != null)
            {
                return organization.IsGridPagingEnabled(out defaultPageSize);
            }
            // When the context is neither project nor organization, paging is off with page size
            // 0.
            defaultPageSize = 0;
            return false;
        }
        
        /// <summary>
        /// Gets the information if getpage of riagridview should be used and what is the default pagesize.
        /// </summary>
        /// <returns>True if getpage of riagridview should be used, false if not.</returns>
        public static bool IsGridPagingEnabled(this HierarchicalQuery hierarchicalQuery, out long defaultPageSize)
        {
            // If local settings are set, use this info to enable or disable getpage of riagridview
            if (hierarchicalQuery.GridPagingIsEnabled.HasValue)
            {
                // Same resolution order as for QueryInstance: local setting, then project, then
                // organization.
                defaultPageSize = hierarchicalQuery.GridPagingDefaultSize ?? 50;
                return hierarchicalQuery.GridPagingIsEnabled.Value;
            }

            // Local settings are not set, use settings of project or organization to enable or disable
            var context = hierarchicalQuery.GetElementContext();
            var project = context as Project;
            if (project != null)
            {
                return project.IsGridPagingEnabled(out defaultPageSize);
            }

            var organization = context as Organization;
            if (organization != null)
            {
                return organization.IsGridPagingEnabled(out defaultPageSize);
            }
            defaultPageSize = 0;
            return false;
        } 
        
        public static bool IsGridPagingEnabled(this Project project, out long defaultPageSize)
        {
            if (project.GridPagingIsEnabled.HasValue)
            {
                defaultPageSize = project.GridPagingDefaultSize ?? 50;
                return project.GridPagingIsEnabled.Value;
            }

            // Without its own setting a project inherits from its parent organization, e.g. a
            // project with no setting under an organization set to true with no size yields true
            // and 50.
            if (project.ParentOrganization != null)
            {
                return project.ParentOrganization.IsGridPagingEnabled(out defaultPageSize);
            }
            defaultPageSize = 0;
            return false;

        } 
        
        public static bool IsGridPagingEnabled(this Organization organization, out long defaultPageSize)
        {
            if (organization.GridPagingIsEnabled.HasValue)
            {
                defaultPageSize = organization.GridPagingDefaultSize ?? 50;
                return organization.GridPagingIsEnabled.Value;
            }

            // Walks up the organization chain until one has a setting; a chain with none gives
            // false and 0.
            if (organization.ParentOrganization != null)
            {
                return organization.ParentOrganization.IsGridPagingEnabled(out defaultPageSize);
            }
            defaultPageSize = 0;
            return false;

        } 
    }
}
