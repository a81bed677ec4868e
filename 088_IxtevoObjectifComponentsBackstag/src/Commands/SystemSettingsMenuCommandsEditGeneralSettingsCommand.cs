/*
 * Shows the general-settings dialog and, when it is confirmed, saves the settings and pushes the
 * follow-up updates. The dialog is queried for the active user when that user is an administrator,
 * otherwise for the active database user. Whether the dialog is confirmed or cancelled, its
 * instance is removed from the view model factory. On confirmation the update operation runs,
 * application settings are reloaded, and the user board and newsfeed are refreshed as needed; a
 * failure in that block is logged and shown in an error box. Separately, changed service
 * properties start an asynchronous send of the LLM configuration, and any error from that call is
 * swallowed.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class SystemSettingsMenuCommandsEditGeneralSettingsCommand
        : ProceedToNextViewCmd<ViewModel, GeneralSettingsDialogModel>
    {
        private const string GeneralSettingsService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.GeneralSettingsService";
        private const string UpdateGeneralSettings = "UpdateGeneralSettings";
        private const string LlmServicesService = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.LlmServicesService";
        private const string SendConfiguration = "SendConfiguration";
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SystemSettingsMenuCommandsEditGeneralSettingsCommand));

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // When ActiveUser is absent or not an administrator the active database user is used
            // instead; CanExecute requires one of the two to be an administrator.
            var dialogModel = ViewModelService.QueryViewModel<GeneralSettingsDialogModel>(
                ApplicationService.ActiveUser != null && ApplicationService.ActiveUser.IsAdministrator ? ApplicationService.ActiveUser.ToViewModel() : ApplicationService.ActiveDatabaseUser.ToViewModel());

            // Read-only applies only to an active database user who is not an administrator and
            // whose dialog has no write access.
            if (ApplicationService.ActiveDatabaseUser != null && !ApplicationService.ActiveDatabaseUser.IsAdministrator
                && !dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }

            // show dialog
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // On this branch the instance is dropped from the factory before the save
                // operation reads the dialog model.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                try
                {
                    var additionalParams = Enumerable.Empty<ViewModel>();
                    // Uses the menu's context view model as context and the edited dialog as
                    // input.
                    ViewModelService.ExecuteOperation(GeneralSettingsService, UpdateGeneralSettings, contextViewModel, dialogModel, additionalParams);

                    // Reloaded after the save so the application reads the new values.
                    ApplicationService.LoadApplicationSettings();

                    // Update userboard if the workspace is not visible.
                    if (!ApplicationService.WorkspaceIsVisible)
                    {
                        BackstageService.LoadUserBoard();
                    }

                    // Newsfeed
                    if (dialogModel.SubscribeToNewsfeed != ApplicationService.Newsfeed.SubscribeToNewsfeed)
                    {
                        // Reached only when the dialog's subscription flag differs from the
                        // newsfeed's current value.
                        ViewModelService.RefreshViewModel(ApplicationService.Newsfeed.ToViewModel());
                    }
                    // Runs after every successful save, whether or not the flag changed.
                    ApplicationService.Application.UpdateNewsfeedState();
                }
                catch (Exception ex)
                {
                    // Logs the outer message and the inner message if there is one, then shows a
                    // generic localized error; the exception is not rethrown.
                    _logger.ErrorFormat("An error occurred while trying to save the general settings. {0} {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : string.Empty);
                    var caption = LocalizationService.Localize("GeneralSettings_Exception_ErrorCaption");
                    var message = LocalizationService.Localize("GeneralSettings_Exception_CannotSave_ErrorMessage");
                    ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextView);
                }

                // Checked even when the save above failed, because that failure was caught.
                if (dialogModel.HasAnyServicePropertyChanged())
                {
                    try
                    {
                        var additionalParams = Enumerable.Empty<ViewModel>();
                        // Sent with executeAsync true; an exception thrown by the call itself is
                        // swallowed and never reaches the user.
                        ViewModelService.ExecuteOperation(LlmServicesService, SendConfiguration, contextViewModel, dialogModel, additionalParams, executeAsync: true);
                    }
                    catch (Exception)
                    {
                        // ignore error sending llm config to background
                    }
                }
            }
            else
            {
                // A cancelled dialog is dropped from the factory without saving anything.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Either identity being an administrator is enough; with neither active, the command
            // is disabled.
            return (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator)
                   || (ApplicationService.ActiveUser != null && ApplicationService.ActiveUser.IsAdministrator);

        }
    }
}
