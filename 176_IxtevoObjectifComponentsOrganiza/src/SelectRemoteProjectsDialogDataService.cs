/*
 * Builds the remote project selection dialog's view data from two nested views, one listing
 * endpoint authentications for a project and one listing projects for a REST service object. Each
 * nested view is queried through ViewDataServiceFactory only when its source object is non-null,
 * one level shallower than the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    /// <summary>
    /// SelectRemoteProjectsDialogData's view data service
    /// </summary>
    public class SelectRemoteProjectsDialogDataService : EntityViewDataServiceBase<SelectRemoteProjectsDialogData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRemoteProjectsDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // One level less than the dialog, floored at zero: depth 2 gives 1, and depth 0 stays
            // 0.
            var subdepth = Math.Max(0, depth - 1);
            Project project = null;
            Object restService = null;

                if (project != null)
            {
                // The project is passed as the source entity, which
                // SelectRemoteServiceEndpointAuthenticationViewDataService receives typed as
                // Project.
                resultViewData.SelectRemoteServiceEndpointAuthenticationView = ViewDataServiceFactory.QueryViewData<SelectRemoteServiceEndpointAuthenticationViewData>(session, project, subdepth, filter);
            }
            if (restService != null)
            {
                // The REST service object becomes the source entity for
                // SelectRemoteProjectsViewData, whose service picks its branch by that object's
                // type.
                resultViewData.SelectRemoteProjectsView = ViewDataServiceFactory.QueryViewData<SelectRemoteProjectsViewData>(session, restService, subdepth, filter);
            }
        }
    }
}
