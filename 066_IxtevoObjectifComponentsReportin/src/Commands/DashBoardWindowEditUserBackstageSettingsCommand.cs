/*
 * Lets the user edit their own backstage settings from the dashboard window. QueryDialog loads the
 * dialog model for the active database user. UpdateDialogModel sends the edited model to the
 * settings service, then reloads the application settings and, when the workspace is hidden, the
 * user board.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
  using System.Linq;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(1300)]
  [IsSessionContextIndependent]
  public class DashBoardWindowEditUserBackstageSettingsCommand : UpdateViewWithDialogCmd<DashBoardWindowModel, UserBackstageSettingsDialogModel>
  {
    protected override bool GetExecuteAsync(
      DashBoardWindowModel contextViewModel,
      UserBackstageSettingsDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(DashBoardWindowModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override UserBackstageSettingsDialogModel QueryDialog(DashBoardWindowModel contextViewModel)
    {
      // The dialog is keyed by the active database user's entity id, so the dashboard model passed
      // in plays no part in which settings are shown.
      return ViewModelService.QueryViewModel<UserBackstageSettingsDialogModel>(ApplicationService.ActiveDatabaseUser.EntityId);
    }

    public override void UpdateDialogModel(
      DashBoardWindowModel contextViewModel,
      UserBackstageSettingsDialogModel dialogModel,
      bool executeAsync)
    {
      // The dialog model is passed as both the context and the input of the service operation, and
      // the operation's return value is discarded.
      _ = ViewModelService.ExecuteOperation(
        "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService",
        "UpdateBackstageSettings",
        dialogModel,
        dialogModel,
        Enumerable.Empty<ViewModel>());

      // Settings are reloaded only after the update call, so the application picks up the values
      // just saved.
      ApplicationService.LoadApplicationSettings();
      // The user board is reloaded only while the workspace is hidden; a visible workspace is left
      // untouched.
      if (!ApplicationService.WorkspaceIsVisible)
      {
        BackstageService.LoadUserBoard();
      }
    }
  }
}
