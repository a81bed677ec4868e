/*
 * Produces the state group view data shown on a Kanban board pane from a stored state group.
 * Besides copying the group's fields, it resolves the stored user logins to project users of the
 * active project. It also expands each associated project group into the group itself plus all of
 * its nested child groups. A second pass after copying marks which of the listed groups were
 * stored on the state group, matching by Uuid.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class KanbanBoardPaneStateGroupViewDataService : EntityViewDataServiceBase<KanbanBoardPaneStateGroupViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, KanbanBoardPaneStateGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      Math.Max(0, depth - 1);
      // Both lists start empty, so the two collections below are always set, even when the source
      // is not a state group or there is no active project.
      IEnumerable<object> loggedInUsers = new List<object>();
      IEnumerable<object> associatedProjectGroups = new List<object>();

      if (sourceEntity is KanbanBoardStateGroup kanbanBoardStateGroup)
      {
        resultViewData.Name = kanbanBoardStateGroup.Name;
        resultViewData.StateNames = kanbanBoardStateGroup.StateNames;
        resultViewData.Position = kanbanBoardStateGroup.Position;
        resultViewData.TargetStateId = kanbanBoardStateGroup.TargetStateId;
        resultViewData.WorkInProgressLimit = kanbanBoardStateGroup.WorkInProgressLimit;
        resultViewData.HasDefinedWiPLimit = kanbanBoardStateGroup.HasDefinedWiPLimit;
        resultViewData.KanbanBoardTileSize = kanbanBoardStateGroup.KanbanBoardTileSize;
        resultViewData.HasLoggedInUserFilter = kanbanBoardStateGroup.HasLoggedInUserFilter;

        // Users and groups are resolved only when the session's active project or organisation is
        // a Project.
        if (session.GetActiveProjectOrOrganisationFromSession() is Project project)
        {
          List<string> projectUsersLogin = kanbanBoardStateGroup.UserLogIns;
          // This filter is deferred and runs when the collection below enumerates it. It keeps
          // project users whose user's database login appears in UserLogIns.
          loggedInUsers = project.ProjectUsers.Where(pu => projectUsersLogin.Contains(pu.User.DatabaseUser.Login));

          // This is the same list instance as associatedProjectGroups, so groups added here reach
          // the collection built below.
          List<object> associatedProjectGroup = (List<object>)associatedProjectGroups;
          foreach (var loadedProjectGroup in KanbanBoardDialogStateGroupViewDataService.GetStateGroupAssociatedProjectUsers(session, project, kanbanBoardStateGroup))
          {
            IEnumerable<ProjectGroup> allChildProjectGroups = GetAllChildProjectGroups(loadedProjectGroup);
            associatedProjectGroup.AddRange(allChildProjectGroups);
          }
        }
      }

      resultViewData.AssociatedProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectUserData>(session, loggedInUsers, depth, filter);
      resultViewData.AssociatedProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<StateGroupAssociatedProjectGroupData>(session, associatedProjectGroups, depth, filter);
    }

    protected override void AfterCopyFromEntity(RiaSession session, KanbanBoardPaneStateGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity is KanbanBoardStateGroup kanbanBoardStateGroup)
      {
        // Stored ids have the form "Cuid,Uuid,Ouid", so index 1 picks the Uuid; for example,
        // "c,u,o" gives "u".
        IEnumerable<string> projectGroupUuids = kanbanBoardStateGroup.ProjectGroupIds.Select(pgi => pgi.Split(',')[1]);

        // Child groups that were added only by expansion stay unselected unless their own Uuid was
        // stored.
        resultViewData.AssociatedProjectGroups.Items.Where(pg => projectGroupUuids.Contains(pg.Uuid.ToString())).ForEach(pg => { pg.IsSelectedProjectGroup = true; });
      }
    }
    private IEnumerable<ProjectGroup> GetAllChildProjectGroups(ProjectGroup projectGroup)
    {
      IEnumerable<ProjectGroup> childProjectGroups = GetChildProjectGroups(projectGroup);
      // Yields the group itself first and then recurses depth-first into each child, so a group
      // with children A and B, where A has child A1, gives the group, A, A1, B.
      yield return projectGroup;

      foreach (var childProjectGroup in childProjectGroups)
      {
        foreach (var item in GetAllChildProjectGroups(childProjectGroup))
        {
          yield return item;
        }
      }
    }

    private IEnumerable<ProjectGroup> GetChildProjectGroups(ProjectGroup projectGroup)
    {
      // Members that have no project group are skipped.
      return projectGroup.ChildProjectGroupMembers.Where(pgm => pgm.MemberProjectGroup != null).Select(pgm => pgm.MemberProjectGroup);
    }
  }
}
