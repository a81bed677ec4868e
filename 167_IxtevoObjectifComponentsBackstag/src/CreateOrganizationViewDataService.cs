/*
 * Builds the view data for the create-organization screen from the session, not from the source
 * entity, which is typed as plain object and is never read. It sets the administrator flag from
 * the database user and the optional session user. It then fills the organization,
 * organization-template and geographical-region collections through ViewDataServiceFactory, each
 * with the incoming depth and filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// This ViewDataService only exists for createing  new organization.
    /// Most of its implementation is from OrganizationViewDataService.
    /// </summary>
    public class CreateOrganizationViewDataService : EntityViewDataServiceBase<CreateOrganizationViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateOrganizationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //
            // Copy properties
            //
            int nextDepth = Math.Max(0, depth - 1);

            IEnumerable<Organization> organizations = new List<Organization>();
            IEnumerable<Organization> organizationTemplates = new List<Organization>();
            IEnumerable<GeographicalRegion> geographicalRegions = new List<GeographicalRegion>();

            // The flag ends up true when either the database user or, if there is one, the session
            // user is an administrator. A missing session user leaves the database user's value in
            // place.
            DatabaseUser user = SessionExtension.GetDatabaseUser(session);
            resultViewData.IsAdministrator = user.IsAdministrator;
            User sessionUser = SessionExtension.GetSessionUserOrDefault(session);
            if (sessionUser != null)
            {
                resultViewData.IsAdministrator = resultViewData.IsAdministrator || sessionUser.IsAdministrator;
            }
            // Each collection gets the full depth, not nextDepth, together with the caller's
            // filter.
            resultViewData.Organizations = ViewDataServiceFactory.QueryViewDataCollection<OrganizationViewData>(session, organizations, depth, filter);
            resultViewData.OrganizationTemplates = ViewDataServiceFactory.QueryViewDataCollection<OrganizationTemplateViewData>(session, organizationTemplates, depth, filter);
            resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, geographicalRegions, depth, filter);
        }
    }
}
