/*
 * Removes a member group from its parent project group entry after a localized confirmation. The
 * view model being deleted is a child of the group entry. DeleteViewModel runs DeleteMemberGroup
 * on the user service with the parent as context and the member as target. Like the other group
 * commands, it needs an ancestor ProjectUsersViewModel in administrative mode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(200)]
  public class ProjectGroupMemberGroupViewDeleteCommand : DeleteViewCmd<ProjectGroupMemberGroupViewModel>
  {
    private string ModelServiceId =>
      "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

    private string OperationId => "DeleteMemberGroup";

    protected override bool GetExecuteAsync(ProjectGroupMemberGroupViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    protected override string GetConfirmCaption(ProjectGroupMemberGroupViewModel contextViewModel, object contextView)
    {
      var translatedText =
        LocalizationService.Localize("ProjectGroupMemberGroupDeleteCommand_ConfirmCaption").ToString();
      // A result prefixed with "@" marks a missing translation, so the English caption is used.
      if (translatedText.StartsWith("@"))
        translatedText = "Remove group";

      return translatedText;
    }

    protected override string GetConfirmQuestion(ProjectGroupMemberGroupViewModel contextViewModel, object contextView)
    {
      var translatedText =
        LocalizationService.Localize("ProjectGroupMemberGroupDeleteCommand_ConfirmQuestion").ToString();
      if (translatedText.StartsWith("@"))
        translatedText = "Are you sure you want to remove the group {0}?";

      // The member group's name fills {0}; for example, "Design" gives "Are you sure you want to
      // remove the group Design?" with the fallback text.
      return string.Format(translatedText, contextViewModel.Name);
    }

    public override void DeleteViewModel(ProjectGroupMemberGroupViewModel contextViewModel, bool executeAsync)
    {
      // Direct cast: the parent must be a ProjectGroupEntryViewModel, otherwise an
      // InvalidCastException is thrown before the service is called.
      var projectGroupEntryViewModel = (ProjectGroupEntryViewModel)contextViewModel.ParentViewModel;
      // Unlike the group delete, this forwards executeAsync; the parent is both the context and
      // the only element of the array argument.
      ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
        projectGroupEntryViewModel, contextViewModel, new[] { projectGroupEntryViewModel }, executeAsync, null);
    }

    /// <summary>
    /// Availability matches the other group commands: a null context or no ProjectUsersViewModel
    /// ancestor disables it, and otherwise administrative mode decides.
    /// </summary>
    public override bool CanExecute(ProjectGroupMemberGroupViewModel contextViewModel)
    {
      if (contextViewModel == null)
        return false;

      var projectUsersViewModel =
        ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);
      if (projectUsersViewModel == null)
      {
        return false;
      }
      return projectUsersViewModel.IsAdministrativeMode;
    }
  }
}
