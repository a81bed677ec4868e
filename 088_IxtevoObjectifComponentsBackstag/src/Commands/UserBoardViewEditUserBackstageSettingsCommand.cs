/*
 * Edits the active database user's backstage settings through a dialog, then reloads the
 * application settings and, when the workspace is hidden, the user board. QueryDialog loads the
 * dialog by the active database user's EntityId instead of using the board it is invoked on.
 * UpdateDialogModel saves through SettingService's "UpdateBackstageSettings" before it reloads
 * anything.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [IsSessionContextIndependent]
    public class UserBoardViewEditUserBackstageSettingsCommand : UpdateViewWithDialogCmd<UserBoardViewModel, UserBackstageSettingsDialogModel>
    {
        protected override bool GetExecuteAsync(UserBoardViewModel contextViewModel, UserBackstageSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        
        public override UserBackstageSettingsDialogModel QueryDialog(UserBoardViewModel contextViewModel)
        {
            // The context view model is not used; the result depends only on
            // ApplicationService.ActiveDatabaseUser.
            return ViewModelService.QueryViewModel<UserBackstageSettingsDialogModel>(ApplicationService.ActiveDatabaseUser.EntityId);
        }

        public override void UpdateDialogModel(UserBoardViewModel contextViewModel, UserBackstageSettingsDialogModel dialogModel, bool executeAsync)
        {
            // Update backstage settings.
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService", 
                "UpdateBackstageSettings", dialogModel, dialogModel);

            // Update application settings.
            ApplicationService.LoadApplicationSettings();

            // Update user board.
            if (!ApplicationService.WorkspaceIsVisible)
            {
                // Skipped while the workspace is visible; only the application settings are
                // reloaded in that case.
                BackstageService.LoadUserBoard();
            }
        }
        
        public override void Execute(UserBoardViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
