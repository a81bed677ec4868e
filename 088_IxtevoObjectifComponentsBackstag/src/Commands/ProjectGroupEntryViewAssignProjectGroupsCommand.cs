/*
 * Lets an administrator add other project groups to a selected group entry through a selection
 * dialog. OperationId names BrowseAssignableGroupsOfGroup for the base dialog command, while
 * ProcessSelection sends the checked groups to AssignGroupsToGroup on the same user service.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(1300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ProjectGroupEntryViewAssignProjectGroupsCommand
    : SelectFromDialogAndProcessCmd<ProjectGroupEntryViewModel, AssignableGroupsDialogModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService"; }
    }

    protected override string OperationId
    {
      get { return "BrowseAssignableGroupsOfGroup"; }
    }

    protected string AssignGroupsToGroupOperationId
    {
      get { return "AssignGroupsToGroup"; }
    }

    public override IEnumerable<ViewModel> ProcessSelection(ProjectGroupEntryViewModel contextViewModel, AssignableGroupsDialogModel dialogModel)
    {
      // Only entries checked in the dialog are taken, materialized once so the count and the
      // operation see the same items.
      var selection =
        dialogModel.AssignableGroups.Where(a => a.IsSelected).ToList();

      // With nothing checked, the service is not called at all.
      if (selection.Count > 0)
      {
        ViewModelService.ExecuteOperation(ModelServiceId, AssignGroupsToGroupOperationId,
          contextViewModel, selection, new Filter[0], Enumerable.Empty<ViewModel>());
      }

      // The operation's result is not read, and no view models are returned for further handling.
      return Enumerable.Empty<ViewModel>();
    }

    /// <summary>
    /// Enabled only under a ProjectUsersViewModel ancestor in administrative mode; a null context
    /// or a missing ancestor disables it.
    /// </summary>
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
