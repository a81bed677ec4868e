/*
 * Lets a user with write access edit their own backstage startup settings from the personal menu.
 * QueryDialog loads the settings dialog model for the active database user. UpdateDialogModel
 * saves it through a server operation, then reloads the application settings and the user board so
 * the change takes effect at once.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Eigene Einstellungen bearbeiten
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonalMenuViewEditStartupSettingsCommand : UpdateViewWithDialogCmd<PersonalMenuViewModel, UserBackstageSettingsDialogModel>
    {
        /// <summary>
        /// Forwarded to the base class without change.
        /// </summary>
        protected override bool GetExecuteAsync(PersonalMenuViewModel contextViewModel, UserBackstageSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(PersonalMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override UserBackstageSettingsDialogModel QueryDialog(PersonalMenuViewModel contextViewModel)
        {
            // The settings are looked up by the active database user's EntityId, so the dialog
            // always loads the settings of the user who is logged in.
            UserBackstageSettingsDialogModel viewModel = ViewModelService.QueryViewModel<UserBackstageSettingsDialogModel>(ApplicationService.ActiveDatabaseUser.EntityId, 0);
            return viewModel;
        }

        public override void UpdateDialogModel(PersonalMenuViewModel contextViewModel, UserBackstageSettingsDialogModel dialogModel, bool executeAsync)
        {
            // Saves through SettingService, addressed by type and method name, with the dialog
            // model passed as both arguments. The save runs before the reload calls below so that
            // they see the saved values.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService", "UpdateBackstageSettings", dialogModel, dialogModel, Enumerable.Empty<ViewModel>(), false);

            // Causes applying new application settings at once
            ApplicationService.LoadApplicationSettings();

            // Update Board PersonalMenu
            BackstageService.LoadUserBoard();
        }
    }
}
