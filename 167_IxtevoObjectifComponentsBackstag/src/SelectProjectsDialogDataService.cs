/*
 * Gives the project picker its root organization. In demo mode, read from the ServiceMode setting,
 * the root is the session user's own parent organization. Otherwise it is the topmost organization
 * above the session context, when that context is an organization or a project. The root becomes a
 * SelectProjectsOrganizationViewData item, which SelectProjectsOrganizationViewDataService expands
 * into child organizations and projects.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class SelectProjectsDialogDataService : EntityViewDataServiceBase<SelectProjectsDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectProjectsDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<Organization> organizations = new List<Organization>();

            Organization rootOrganization = null;

            if (IsDemoMode())
            {
                // Demo mode does not climb to the topmost organization, so the tree starts at the
                // user's own organization. GetSessionUser is used here, not the OrDefault variant.
                rootOrganization = session.GetSessionUser().ParentOrganization;
            }
            else
            {
                var context = session.GetContextOrDefault();
                if (context is Organization)
                {
                    rootOrganization = ((Organization)(context)).GetTopmostOrganization();
                }
                else if (context is Project)
                {
                    rootOrganization = ((Project)(context)).GetTopmostOrganization();
                }
            }

            // With no root, for instance a context of another type, the list stays empty.
            if(rootOrganization != null)
            {
                ((List<Organization>)(organizations)).Add(rootOrganization);
            }
            
            resultViewData.Organizations = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectsOrganizationViewData>(session, organizations, depth, filter);
        }

        /// <summary>
        /// Returns true only for a ServiceMode value of Demo in any letter case. A missing key, or
        /// any read error, is caught and gives false.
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
    }
}
