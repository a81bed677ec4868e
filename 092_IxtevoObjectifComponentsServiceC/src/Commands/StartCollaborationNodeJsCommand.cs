/*
 * Starts the collaboration Node.js process through the service starter client without blocking the
 * UI. BeginExecute marks the command as busy and runs Execute on a thread-pool task. A
 * continuation scheduled back on the UI context then clears the busy state and reports the
 * outcome, either in the dialog model's status message or, when the sender has no dialog model, in
 * a message box. The static _isWorking flag, together with InitCollaborationNodeJs.IsWorking,
 * keeps a second start from overlapping a running start or init, and CanExecute exposes the same
 * condition so bound controls disable themselves.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class StartCollaborationNodeJsCommand
    {
        private static readonly RoutedUICommand _startCollaborationNodeJs;
        private static readonly ILog _logger = LogManager.GetLogger(typeof (StartCollaborationNodeJsCommand));
        /// <summary>
        /// Static, so it is shared by every element the command is raised on. It is set in
        /// BeginExecute and cleared either in the continuation or in the catch block.
        /// </summary>
        private static bool _isWorking = false;
        /// <summary>
        /// Checked and reset by the continuation; while it is set, the outcome is replaced by an
        /// empty status message.
        /// </summary>
        private static bool _isCancelled = false;

        public static RoutedUICommand Instance
        {
            get { return _startCollaborationNodeJs; }
        }

        static StartCollaborationNodeJsCommand()
        {
            _startCollaborationNodeJs = new RoutedUICommand("StartCollaborationNodeJsCommand",
                "StartCollaborationNodeJsCommand", typeof (StartCollaborationNodeJsCommand));
            CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
                new CommandBinding(_startCollaborationNodeJs, BeginExecute, CanExecute));
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled while this start or the collaboration init is running; WPF asks again after
            // InvalidateRequerySuggested in the continuation.
            e.CanExecute = !_isWorking && !InitCollaborationNodeJs.IsWorking;
        }

        private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var dialogViewModel = fe?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                
                // Guards again here, so a request that reaches the handler while a start is
                // running is logged and ignored.
                if (_isWorking)
                {
                    _logger.Error("Start Collaboration Node.js: command is already working");
                    return;
                }

                if (InitCollaborationNodeJs.IsWorking)
                {
                    _logger.Error("Init Collaboration Node.js: command is already working");
                    return;
                }

                // Set before the task starts, so the guard above holds for the whole run.
                _isWorking = true;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = true;
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString(
                            "ServiceConfigurationDialog_StartOfCollaborationNodeJsInProgress");
                }

                // Execute runs on a thread-pool thread, and its bool result reaches the
                // continuation as t.Result.
                var beginExecute = Task.Factory.StartNew(() => { return Execute(dialogViewModel); });
                // TaskScheduler.FromCurrentSynchronizationContext captures the UI context here in
                // the handler, so the continuation can update the view model and show message
                // boxes.
                beginExecute.ContinueWith(t =>
                {
                    _isWorking = false;

                    if (dialogViewModel != null)
                    {
                        dialogViewModel.IsConfigurationValidationBusy = false;
                    }

                    // A cancelled run resets the flag and clears the status message instead of
                    // reporting success or failure.
                    if (_isCancelled)
                    {
                        _isCancelled = false;
                        dialogViewModel.ConfigurationValidationStatusMessage = string.Empty;
                        return;
                    }

                    // A faulted task means Execute threw; t.Result is read only in the other
                    // branch, because reading it on a faulted task would rethrow.
                    if (beginExecute.IsFaulted
                        && beginExecute.Exception != null)
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = false;
                            dialogViewModel.ConfigurationValidationStatusMessage =
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfCollaborationNodeJsFailed");
                        }
                        else
                        {
                            MessageBox.Show(
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfCollaborationNodeJsFailed"),
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfCollaborationNodeJsFailed_Title"),
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = true;
                            dialogViewModel.ConfigurationValidationStatusMessage =
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfCollaborationNodeJsCompleted");

                            // A true result from the client adds the process-killed note on a new
                            // line under the completed message.
                            if (t.Result)
                            {
                                dialogViewModel.ConfigurationValidationStatusMessage += Environment.NewLine;
                                dialogViewModel.ConfigurationValidationStatusMessage += LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_ProcessKilled");
                            }
                        }
                        else
                        {
                            MessageBox.Show(LocalizationManager.Instance.LocalizeString(
                                "ServiceConfigurationDialog_StartOfCollaborationNodeJsCompleted"),
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfCollaborationNodeJsCompleted_Title"),
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }

                    // Makes WPF call CanExecute again now that _isWorking is false, so bound
                    // controls are enabled again.
                    CommandManager.InvalidateRequerySuggested();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exception)
            {
                // Only failures while setting up the task land here; an exception inside Execute
                // shows up as a faulted task instead.
                _logger.Error(exception);
                _isWorking = false;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = false;
                }
            }
        }

        private static bool Execute(ServiceConfigurationDialogModel dialogViewModel)
        {
            return ServiceStarterDuplexServiceClient.StartNodeJsForCollaboration(dialogViewModel.GetEndpointInformation());
        }
    }
}
