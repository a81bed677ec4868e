/*
 * Fills project menu view data from a Project: the owner id and five sub-menus for import, export,
 * share, revision and settings. Each sub-menu is built by ViewDataServiceFactory.QueryViewData
 * from the same project with one level less depth, so the menu tree below it is assembled
 * recursively by the matching view data services. The owner id is taken from the project's Owner,
 * or from the parent entity when the project is null.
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
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class ProjectMenuViewDataService : EntityViewDataServiceBase<ProjectMenuViewData, Project>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectMenuViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Math.Max keeps the child depth from going negative: depth 1 and depth 0 both give 0, and
      // depth 4 gives 3.
      int childDepth = Math.Max(0, depth-1);
      Project projectImportMenu = null;
      Project projectExportMenu = null;
      Project projectShareMenu = null;
      Project projectRevisionMenu = null;
      Project projectSettingsMenu = null;
      // Import, export, share, revision and settings are set to the project, so a null project
      // leaves them all empty.
      projectImportMenu = sourceEntity;
      projectExportMenu = sourceEntity;
      projectShareMenu = sourceEntity;
      projectRevisionMenu = sourceEntity;
      projectSettingsMenu = sourceEntity;
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          GrandChildCounts grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
        }
        // A project with no Owner leaves OwnerEntityId untouched, and the parent entity is not
        // consulted in that case.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // The parent fallback applies only when no project is given at all.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      if (projectImportMenu != null)
      {
        // The filter passes unchanged to every sub-menu query, alongside the reduced child depth.
        resultViewData.ProjectImportMenu = ViewDataServiceFactory.QueryViewData<ProjectImportMenuViewData>(session, projectImportMenu, childDepth, filter);
      }
      if (projectExportMenu != null)
      {
        resultViewData.ProjectExportMenu = ViewDataServiceFactory.QueryViewData<ProjectExportMenuViewData>(session, projectExportMenu, childDepth, filter);
      }
      if (projectShareMenu != null)
      {
        resultViewData.ProjectShareMenu = ViewDataServiceFactory.QueryViewData<ProjectShareMenuViewData>(session, projectShareMenu, childDepth, filter);
      }
      if (projectRevisionMenu != null)
      {
        resultViewData.ProjectRevisionMenu = ViewDataServiceFactory.QueryViewData<ProjectRevisionMenuViewData>(session, projectRevisionMenu, childDepth, filter);
      }
      if (projectSettingsMenu != null)
      {
        resultViewData.ProjectSettingsMenu = ViewDataServiceFactory.QueryViewData<ProjectSettingsMenuViewData>(session, projectSettingsMenu, childDepth, filter);
      }
    }
  }
}
