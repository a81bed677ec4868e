/*
 * Gives the organization picker a single root: the topmost organization above the session's
 * current context, when that context is an organization or a project. The root becomes a
 * SelectOrganizationViewData item, the view-data type that SelectOrganizationViewDataService fills
 * with a name, a stereotype and child organizations. Any other or missing context leaves the list
 * empty. The parent and source entities are not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class SelectOrganizationDialogDataService : EntityViewDataServiceBase<SelectOrganizationDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<Organization> organizations = new List<Organization>();

            Organization rootOrganization = null;
            var context = session.GetContextOrDefault();
            // Only these two context types lead to a root, and rootOrganization stays null for all
            // others.
            if(context is Organization)
            {
                rootOrganization = ((Organization)(context)).GetTopmostOrganization();
            }
            else if(context is Project)
            {
                rootOrganization = ((Project)(context)).GetTopmostOrganization();
            }

            if(rootOrganization != null)
            {
                ((List<Organization>)(organizations)).Add(rootOrganization);
            }
            
            // The collection holds at most one item, the root.
            resultViewData.Organizations = ViewDataServiceFactory.QueryViewDataCollection<SelectOrganizationViewData>(session, organizations, depth, filter);
        }
    }
}
