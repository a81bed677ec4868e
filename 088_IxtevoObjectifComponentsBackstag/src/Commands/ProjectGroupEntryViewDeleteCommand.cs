/*
 * Deletes a project group entry after a confirmation whose caption and question come from
 * localization, with English fallbacks. Deletion runs DeleteProjectGroup on the user service, and
 * the command is offered only in administrative mode of an enclosing project users view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(1200)]
  public class ProjectGroupEntryViewDeleteCommand : DeleteViewCmd<ProjectGroupEntryViewModel>
  {
    protected override bool GetExecuteAsync(ProjectGroupEntryViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    /// <summary>
    /// A null context or no ProjectUsersViewModel ancestor disables the command; otherwise
    /// administrative mode decides.
    /// </summary>
    public override bool CanExecute(ProjectGroupEntryViewModel contextViewModel)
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

    protected override string GetConfirmCaption(ProjectGroupEntryViewModel contextViewModel, object contextView)
    {
      var translatedText = LocalizationService.Localize("ProjectGroupEntryViewDeleteCommand_ConfirmCaption").ToString();
      // A localized result starting with "@" is treated as an untranslated key and replaced by the
      // built-in English text.
      if (translatedText.StartsWith("@"))
        translatedText = "Delete group";

      return translatedText;
    }

    protected override string GetConfirmQuestion(ProjectGroupEntryViewModel contextViewModel, object contextView)
    {
      var translatedText = LocalizationService.Localize("ProjectGroupEntryViewDeleteCommand_ConfirmQuestion").ToString();
      if (translatedText.StartsWith("@"))
        translatedText = "Are you sure you want to delete the group {0}?";

      // The group's name fills {0}: with the fallback text, a group named "Design" gives "Are you
      // sure you want to delete the group Design?".
      return string.Format(translatedText, contextViewModel.Name);
    }

    public override void DeleteViewModel(ProjectGroupEntryViewModel contextViewModel, bool executeAsync)
    {
      const string modelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
      const string operationId = "DeleteProjectGroup";
      // The executeAsync argument is not forwarded; true is passed in its place, and the entry
      // serves as both context and target.
      ViewModelService.ExecuteOperation(modelServiceId, operationId,
        contextViewModel, contextViewModel, null, true, null);
    }
  }
}
