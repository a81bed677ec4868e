/*
 * Assigns users checked in a selection dialog to a project group entry, and reloads widely when
 * the session's own project user is among them. The dialog's browse operation is
 * BrowseAssignableUsersOfGroup, and the assignment uses AssignUsersToGroup on the same user
 * service. The command is available only under a ProjectUsersViewModel ancestor in administrative
 * mode.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(1400)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ProjectGroupEntryViewAssignProjectUsersCommand
    : SelectFromDialogAndProcessCmd<ProjectGroupEntryViewModel, AssignableUsersDialogModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
    }

    protected override string OperationId
    {
      get { return "BrowseAssignableUsersOfGroup"; }
    }

    private string AssignUsersToGroupOperationId
    {
      get { return "AssignUsersToGroup"; }
    }

    public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(ProjectGroupEntryViewModel contextViewModel,
      AssignableUsersDialogModel dialogModel)
    {
      // Checked users only, materialized once for both the assignment and the self-check below.
      var selection =
        dialogModel.AssignableUsers.Where(a => a.IsSelected).ToList();

      if (selection.Count > 0)
      {
        ViewModelService.ExecuteOperation(ModelServiceId, AssignUsersToGroupOperationId,
          contextViewModel, selection, new Ixtevo.RiaFramework.RiaFilter.Filter[0], Enumerable.Empty<ViewModel>());
      }

      // The self-check needs an ObjectifSessionInfo; with another session type, or an empty
      // selection, no extra refresh happens.
      var sessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
      // EqualsIgnoreVersion matches a selected user against the session's project user id without
      // comparing versions; users without an entity id are skipped.
      if (sessionInfo != null &&
          selection.Any(pu => pu.EntityId != null && pu.EntityId.EqualsIgnoreVersion(sessionInfo.ProjectUserEntityId)))
      {
        // Every top-most view model that does not disable auto refresh is collected, and the
        // active project is added to them.
        var vmsToRefresh = ViewModelFactory.GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled)
          .ToList();
        vmsToRefresh.Add(WorkspaceService.GetActiveProject());
        // Null entries, such as a missing active project, are dropped before each view model is
        // reloaded with its loaded children.
        ViewModelService.RefreshViewModelsWithAllLoadedChildren(vmsToRefresh.Where(vm => vm != null), true);
      }
      return Enumerable.Empty<ViewModel>();
    }

    public override bool CanExecute(ProjectGroupEntryViewModel contextViewModel)
    {

      if (contextViewModel == null)
        return false;

      var projectUsersViewModel =
        ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);
      if (projectUsersViewModel == null)
        return false;

      return projectUsersViewModel.IsAdministrativeMode;
    }
  }
}
