/*
 * Drives the connect flow of the endpoint selection view and the optional database-user password
 * reset that can interrupt it. The connect command runs the connect step. Its completed handler
 * then checks the result, either opens the password reset view or activates the endpoint. The
 * reset command sends the new password and, only when no error message was set, calls the same
 * activation routine. As a result, activation runs after a plain connect or after a successful
 * reset, never after both. The password box event handlers feed the reset view model that the
 * reset command reads.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AssistantService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Commands
{
    /// <summary>
    /// Interaction logic for EndpointSelectionView.xaml
    /// </summary>
    public partial class EndpointSelectionViewCommands : ResourceDictionary
    {
        #region ExecuteEndpointEntryViewConnectCommand

        private static AsyncBackgroundCommand<EndpointEntryViewModel, EndpointEntryViewModel> _executeEndpointEntryViewConnectCommand;

        /// <summary>
        /// The execute command of the view.
        /// </summary>
        public static AsyncBackgroundCommand<EndpointEntryViewModel, EndpointEntryViewModel> ExecuteEndpointEntryViewConnectCommand
        {
            get
            {
                // The command is built once and reused, so HasErrors and IsWorking read elsewhere
                // in this class come from the instance that ran.
                return _executeEndpointEntryViewConnectCommand ??= new AsyncBackgroundCommand<EndpointEntryViewModel, EndpointEntryViewModel>(
                ExecuteEndpointEntryViewConnectHandler, ExecuteEndpointEntryViewConnectCompleted, CanExecuteExecuteEndpointEntryViewConnectPredicate);
            }
        }

        /// <summary>
        /// Gets the executing method of the command.
        /// </summary>
        private static EndpointEntryViewModel ExecuteEndpointEntryViewConnectHandler(EndpointEntryViewModel viewModel)
        {
            // The second argument is passed as null. The same view model instance is returned so
            // the completed handler receives it.
            new EndpointEntryViewConnectCommand().Execute(viewModel, null);

            // Cleared in the handler before returning, so the flag is already off when the
            // completed handler runs. This is skipped only if Execute throws.
            viewModel.IsConnecting = false;
            return viewModel;
        }

        /// <summary>
        /// Gets the executing method of the command's completed event.
        /// </summary>
        private static void ExecuteEndpointEntryViewConnectCompleted(EndpointEntryViewModel viewModel)
        {
            // Three exits in order: not connected stops here, and a pending password reset stops
            // before activation. Activation then happens later from the reset command's completed
            // handler.
            if (!IsConnectedToServer(viewModel))
            {
                return;
            }

            if (RequestsPasswordReset(AssistantService.LoadActiveDatabaseUser(), viewModel))
            {
                return;
            }

            ActivateConnectedEndpoint();
        }

        /// <summary>
        /// Checks if command result is valid and if the user is connected to server.
        /// </summary>
        private static bool IsConnectedToServer(EndpointEntryViewModel viewModel)
        {
            // HasErrors is read from the shared command instance, so it reflects the run that just
            // finished. A failed run always leaves ConnectedToServer false.
            if (ExecuteEndpointEntryViewConnectCommand.HasErrors)
            {
                AssistantService.ConnectedToServer = false;
                return false;
            }
            if (viewModel is null)
            {
                AssistantService.ConnectedToServer = false;
                return false;
            }

            // Connection status is derived only from whether a base address was set. For example,
            // a null address gives false even when the command reported no errors.
            AssistantService.ConnectedToServer = AssistantService.ConnectedEndpointBaseAddress != null;
            return AssistantService.ConnectedToServer;
        }

        /// <summary>
        /// Checks if a password reset needs to be requested and opens the reset password view if necessary.
        /// </summary>
        /// <returns> True if the password needs to be reset. </returns>
        private static bool RequestsPasswordReset(IActiveDatabaseUser activeDatabaseUser, EndpointEntryViewModel viewModel)
        {
            // A missing user or a user without the change-at-next-login flag returns false, and
            // the caller goes on to activate the endpoint.
            if (activeDatabaseUser is null || !activeDatabaseUser.PasswordHasToBeChangedAtNextLogin)
            {
                return false;
            }
            // Without an EndpointSelectionViewModel parent there is nowhere to show the reset
            // view, so false is returned and activation proceeds.
            if (viewModel?.ParentViewModel is not EndpointSelectionViewModel parentViewModel)
            {
                return false;
            }

            // The reset view model is queried from a minimal element view model that carries only
            // the active user's entity id.
            var databaseUserPasswordResetViewModel = new SimpleElementViewModel();
            databaseUserPasswordResetViewModel.Init(activeDatabaseUser.EntityId);

            parentViewModel.DatabaseUserPasswordResetView = ViewModelService.QueryViewModel<DatabaseUserPasswordResetViewModel>(databaseUserPasswordResetViewModel);
            // IsResettingPassword is true only if a view model came back. True is returned either
            // way, so activation is skipped in both cases.
            parentViewModel.IsResettingPassword = parentViewModel.DatabaseUserPasswordResetView is not null;

            return true;
        }

        /// <summary>
        /// Activates the connected endpoint after an endpoint was connected successfully.
        /// </summary>
        private static void ActivateConnectedEndpoint()
        {
            // Active user, settings and product profile are loaded before the backstage menu and
            // context, which follow them.
            AssistantService.LoadActiveUser();
            var applicationSettings = AssistantService.LoadApplicationSettings();
            AssistantService.LoadProductProfile();
            // Reset before LoadLastOrSelectedContext, so the check below tells whether the two
            // backstage calls made the workspace visible. If they did not, the user board is
            // loaded instead.
            AssistantService.WorkspaceIsVisible = false;
            BackstageService.ActivateCreateMenu();
            BackstageService.LoadLastOrSelectedContext();

            if (!AssistantService.WorkspaceIsVisible)
            {
                BackstageService.LoadUserBoard();
            }

            try
            {
                // The getter is called before AreCollaborationFeaturesDisabled is read. An
                // exception anywhere in this block is swallowed, so culture, newsfeed and link
                // handling still run.
                AssistantService.GetAreCollaborationFeaturesDisabled();
                if (!AssistantService.AreCollaborationFeaturesDisabled)
                {
                    AssistantService.GetIsSignalRServerEnabled();
                    AssistantService.LoadMessenger().Connect();
                }
            }
            catch (Exception)
            {
                // catched deliberately
            }

            // The culture is switched only when settings exist, the name is non-empty and an
            // available culture has exactly that Name. For example, "de-DE" with no matching
            // culture leaves the current culture unchanged.
            if (!string.IsNullOrEmpty(applicationSettings?.CultureName)) 
            {
                var applicationCulture = LocalizationManager.Instance.AvailableCultures.FirstOrDefault(cur => cur.Name == applicationSettings.CultureName);
                if (applicationCulture is not null)
                {
                    LocalizationManager.Instance.CurrentCulture = applicationCulture;
                }
            }

            AssistantService.ActivateQualityAssessmentOutput();

            AssistantService.LoadVoiceAssistant();
            AssistantService.LoadNewsfeed();

            // Newsfeed may be null after loading, so it is checked before its start-up setting is
            // read.
            if (AssistantService.Newsfeed != null && AssistantService.Newsfeed.GetIsShowLatestUnseenEntryOnStartUp())
            {
                NewsfeedHelper.ShowLatestUnseenNewsfeedEntry();
            }

            try
            {
                // A pending productline link is opened only if it targets the endpoint just
                // connected. For example, a link for another server address is dropped without
                // opening.
                if (LinkConnectorService.ProductlineLinkToOpen != null &&
                    AssistantService.ConnectedEndpointBaseAddress == LinkConnectorService.ProductlineLinkToOpen.ServiceEndpointAddress)
                {
                    LinkConnectorReaderService.OpenProductlineLink(LinkConnectorService.ProductlineLinkToOpen.Context, LinkConnectorService.ProductlineLinkToOpen.ReferencedElement);
                }
            }
            finally
            {
                // Cleared in finally, so a pending link is attempted at most once, whether it
                // matched, did not match, or threw.
                LinkConnectorService.ProductlineLinkToOpen = null;
            }
        }

        /// <summary>
        /// Gets the predicate code.
        /// </summary>
        private static bool CanExecuteExecuteEndpointEntryViewConnectPredicate(EndpointEntryViewModel viewModel)
        {
            // Blocks a second connect while one is running. The argument is not inspected.
            return !ExecuteEndpointEntryViewConnectCommand.IsWorking;
        }

        #endregion // ExecuteEndpointEntryViewConnectCommand

        #region ExecutePasswordResetCommand

        private static AsyncBackgroundCommand<DatabaseUserPasswordResetViewModel, DatabaseUserPasswordResetViewModel> _executePasswordResetCommand;

        /// <summary>
        /// The execute password reset command for the database user.
        /// </summary>
        public static AsyncBackgroundCommand<DatabaseUserPasswordResetViewModel, DatabaseUserPasswordResetViewModel> ExecutePasswordResetCommand
        {
            get
            {
                return _executePasswordResetCommand ??= new AsyncBackgroundCommand<DatabaseUserPasswordResetViewModel, DatabaseUserPasswordResetViewModel>(
                ExecutePasswordResetHandler, ExecutePasswordResetCompleted, CanExecutePasswordResetPredicate);
            }
        }

        /// <summary>
        /// The password reset handler to authenticate the database user.
        /// </summary>
        private static DatabaseUserPasswordResetViewModel ExecutePasswordResetHandler(DatabaseUserPasswordResetViewModel viewModel)
        {
            // The busy flag is set and any earlier error is cleared at the start. The finally
            // block turns the flag off on every exit.
            viewModel.IsResettingPassword = true;
            viewModel.ErrorMessage = null;
            try
            {
                // Only SecurePassword is converted and sent. The verification password is not used
                // here, and any matching check is left to IsValid in the predicate.
                var resetRequestViewModel = new DatabaseUserPasswordResetRequestViewModel()
                {
                    NewPassword = PasswordService.GetPassword(viewModel.SecurePassword)
                };

                // The active database user, as a view model, is passed as the parent context of
                // the operation.
                var parentViewModels = new List<RiaFramework.RiaViewModel.ViewModel>()
                {
                    AssistantService.ActiveDatabaseUser.ToViewModel()
                };
                resetRequestViewModel.Init(AssistantService.ActiveDatabaseUser.EntityId);

                // Only a result that casts to ErrorResultViewModel counts as failure. Any other
                // result, including null, leaves ErrorMessage null, which the completed handler
                // treats as success.
                var errorResult = ViewModelService.ExecuteOperation(DatabaseUserServiceId, "ResetPassword",
                    resetRequestViewModel, resetRequestViewModel, parentViewModels) as ErrorResultViewModel;
                if (errorResult is not null)
                {
                    // The server's message is used when present; otherwise the generic resource
                    // key is used. Either value is passed through Localize.
                    var errorMessage = !string.IsNullOrEmpty(errorResult.ErrorMessage) ? errorResult.ErrorMessage : PasswordReset_GeneralErrorMessage;
                    viewModel.ErrorMessage = LocalizationService.Localize(errorMessage);
                }

                // No need to update active user and connect to endpoint as this is done
                // in the password reset completed handler.

                return viewModel;
            }
            catch
            {
                // Any exception also produces the generic localized message, so the completed
                // handler will not activate the endpoint.
                viewModel.ErrorMessage = LocalizationService.Localize(PasswordReset_GeneralErrorMessage);
                return viewModel;
            }
            finally
            {
                viewModel.IsResettingPassword = false;
            }
        }

        /// <summary>
        /// Resource key handed to LocalizationService.Localize, not display text.
        /// </summary>
        private const string PasswordReset_GeneralErrorMessage = "EndpointSelectionView_PasswordResetFailed_PasswordCouldNotBeChanged";

        /// <summary>
        /// The password reset completed method.
        /// </summary>
        private static void ExecutePasswordResetCompleted(DatabaseUserPasswordResetViewModel viewModel)
        {
            // A null view model or a non-empty ErrorMessage keeps the user on the reset view. Only
            // a clean result goes on to activate the endpoint.
            if (viewModel is null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(viewModel.ErrorMessage))
            {
                return;
            }

            ActivateConnectedEndpoint();
        }

        /// <summary>
        /// Checks if password reset is allowed.
        /// </summary>
        private static bool CanExecutePasswordResetPredicate(DatabaseUserPasswordResetViewModel viewModel)
        {
            // Checked in order: not already running, a view model present, then the view model's
            // own IsValid.
            if (ExecutePasswordResetCommand.IsWorking)
            {
                return false;
            }
            if (viewModel is null)
            {
                return false;
            }

            return viewModel.IsValid;
        }

        #endregion // ExecutePasswordResetCommand

        #region EventHandling

        /// <summary>
        /// Stores the current password.
        /// </summary>
        private void PbPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Routes the main password box into SecurePassword.
            SetSecurePassword(sender, setVerificationPassword: false);
        }

        /// <summary>
        /// Stores the current password verification.
        /// </summary>
        private void PbPasswordVerificationChanged(object sender, RoutedEventArgs e)
        {
            // Routes the verification password box into SecureVerificationPassword.
            SetSecurePassword(sender, setVerificationPassword: true);
        }

        /// <summary>
        /// Each cast that fails returns silently. On success the parent leaves reset mode and drops
        /// the reset view.
        /// </summary>
        private void GoBackButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement uiElement)
            {
                return;
            }
            if (uiElement.DataContext is not DatabaseUserPasswordResetViewModel viewModel)
            {
                return;
            }
            if (viewModel.ParentViewModel is not EndpointSelectionViewModel endpointSelectionViewModel)
            {
                return;
            }

            endpointSelectionViewModel.IsResettingPassword = false;
            endpointSelectionViewModel.DatabaseUserPasswordResetView = null;
        }

        /// <summary>
        /// Returns without changes unless the sender is a PasswordBox whose data context is a
        /// DatabaseUserPasswordResetViewModel.
        /// </summary>
        private void SetSecurePassword(object sender, bool setVerificationPassword)
        {
            var hasRetrieval = UserDialogHelper.TryRetrieveUIElementAndViewModel
                <PasswordBox, DatabaseUserPasswordResetViewModel>(sender, out var passwordBox, out var viewModel);
            if (!hasRetrieval)
            {
                return;
            }

            // The attached PasswordLength value is set from the SecurePassword length. For
            // example, typing 8 characters stores 8.
            passwordBox.SetValue(PasswordBoxHelper.PasswordLengthProperty, passwordBox.SecurePassword.Length);

            if (setVerificationPassword)
            {
                viewModel.SecureVerificationPassword = passwordBox.SecurePassword;
            }
            else
            {
                viewModel.SecurePassword = passwordBox.SecurePassword;
            }
        }

        /// <summary>
        /// Service id passed to ViewModelService.ExecuteOperation together with the "ResetPassword"
        /// operation name.
        /// </summary>
        private const string DatabaseUserServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

        #endregion // EventHandling
    }
}
