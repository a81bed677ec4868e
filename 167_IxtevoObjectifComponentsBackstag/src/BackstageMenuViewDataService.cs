/*
 * Builds the backstage menu view data for a session by filling its sub-menus, each through
 * ViewDataServiceFactory.QueryViewData with one level less depth. The create menu is always
 * queried, against a new empty object. The project menu is queried from the session's current
 * context, and only when that context is a Project. A sub-menu whose source stays null keeps
 * whatever value the view data already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class BackstageMenuViewDataService : EntityViewDataServiceBase<BackstageMenuViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, BackstageMenuViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Children get one level less, floored at zero: depth 2 gives 1, and depth 0 stays 0.
      int childDepth = Math.Max(0, depth-1);
      object createMenu = null;
      Organization organizationMenu = null;
      Project projectMenu = null;
      object systemMenu = null;
      object personalMenu = null;
      createMenu = new object();
      // The as cast yields null for any other kind of context, so the project menu is then
      // skipped.
      projectMenu = session.GetContextOrDefault() as Project;
      if (createMenu != null)
      {
        resultViewData.CreateMenu = ViewDataServiceFactory.QueryViewData<CreateMenuViewData>(session, createMenu, childDepth, filter);
      }
      if (organizationMenu != null)
      {
        resultViewData.OrganizationMenu = ViewDataServiceFactory.QueryViewData<OrganizationMenuViewData>(session, organizationMenu, childDepth, filter);
      }
      if (projectMenu != null)
      {
        resultViewData.ProjectMenu = ViewDataServiceFactory.QueryViewData<ProjectMenuViewData>(session, projectMenu, childDepth, filter);
      }
      if (systemMenu != null)
      {
        resultViewData.SystemMenu = ViewDataServiceFactory.QueryViewData<SystemMenuViewData>(session, systemMenu, childDepth, filter);
      }
      if (personalMenu != null)
      {
        resultViewData.PersonalMenu = ViewDataServiceFactory.QueryViewData<PersonalMenuViewData>(session, personalMenu, childDepth, filter);
      }
    }
  }
}
