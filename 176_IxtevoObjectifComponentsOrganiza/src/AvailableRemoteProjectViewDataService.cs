/*
 * Fills a view data row for a project offered as an available remote project. It copies the
 * project's name, Uuid and parent organization name, and the geographical region name when there
 * is one, and it clears the selection.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Linq;

/// <summary>
/// Class that handles creation of <see cref="AvailableRemoteProjectViewData">viewdatas for available remote projects</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class AvailableRemoteProjectViewDataService : EntityViewDataServiceBase<AvailableRemoteProjectViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableRemoteProjectViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The entity type parameter is object, so the source is cast with as. A null source or
            // any object that is not a Project leaves the view data untouched.
            Project remoteProject = sourceEntity as Project;

            // sourceEntity will be null for a new element.
            if (remoteProject != null)
            {
                resultViewData.Name = remoteProject.Name;
                resultViewData.RemoteProjectUuid = remoteProject.Uuid;
                // Each freshly built row starts unselected, whatever state it had before.
                resultViewData.IsSelected = false;
                resultViewData.ParentOrganizationName = remoteProject.ParentOrganization.Name;
                // A fixed hierarchy string is written here rather than one read from a stereotype.
                resultViewData.StereoTypeHierarchy = "ProjectReference";
                // Without a region, GeographicalRegionName keeps whatever value the view data
                // already holds.
                if (remoteProject.GeographicalRegion != null)
                {
                    resultViewData.GeographicalRegionName = remoteProject.GeographicalRegion.Name;
                }
            }
        }
    }
}
