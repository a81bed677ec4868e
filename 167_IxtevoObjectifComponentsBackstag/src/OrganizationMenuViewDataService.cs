/*
 * Fills organization menu view data from an Organization: the owner id and four sub-menus for
 * import, export, share and settings. Each sub-menu is queried through ViewDataServiceFactory with
 * the same organization as its source and one level less depth, so a null organization leaves all
 * four unset. The owner id comes from the organization's Owner, or from the parent entity when no
 * organization is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class OrganizationMenuViewDataService : EntityViewDataServiceBase<OrganizationMenuViewData, Organization>
  {
    protected override void CopyFromEntity(RiaSession session, OrganizationMenuViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Depth 3 gives the sub-menus depth 2; depth 1 and depth 0 both give 0.
      int childDepth = Math.Max(0, depth-1);
      Organization organizationImportMenu = null;
      Organization organizationExportMenu = null;
      Organization organizationShareMenu = null;
      Organization organizationSettingsMenu = null;
      // All four sub-menus share the organization as their source, so their null checks below pass
      // or fail together.
      organizationImportMenu = sourceEntity;
      organizationExportMenu = sourceEntity;
      organizationShareMenu = sourceEntity;
      organizationSettingsMenu = sourceEntity;
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          GrandChildCounts grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
        }
        // An organization without an Owner leaves OwnerEntityId as it was; the parent fallback
        // below applies only when the organization itself is null.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // Without a source entity, the parent is the only known owner, so its id is used.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      if (organizationImportMenu != null)
      {
        resultViewData.OrganizationImportMenu = ViewDataServiceFactory.QueryViewData<OrganizationImportMenuViewData>(session, organizationImportMenu, childDepth, filter);
      }
      if (organizationExportMenu != null)
      {
        resultViewData.OrganizationExportMenu = ViewDataServiceFactory.QueryViewData<OrganizationExportMenuViewData>(session, organizationExportMenu, childDepth, filter);
      }
      if (organizationShareMenu != null)
      {
        resultViewData.OrganizationShareMenu = ViewDataServiceFactory.QueryViewData<OrganizationShareMenuViewData>(session, organizationShareMenu, childDepth, filter);
      }
      if (organizationSettingsMenu != null)
      {
        resultViewData.OrganizationSettingsMenu = ViewDataServiceFactory.QueryViewData<OrganizationSettingsMenuViewData>(session, organizationSettingsMenu, childDepth, filter);
      }
    }
  }
}
