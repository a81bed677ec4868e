/*
 * Starts the Node.js process for extensions through the service starter client on a background
 * task and reports the result on the UI thread. BeginExecute sets the static _isWorking flag and
 * the dialog's busy state. Execute then calls StartNodeJsForExtensions on the thread pool. A
 * continuation on the captured UI context clears the busy state, writes the status message or
 * shows a message box, and asks WPF to check CanExecute again. The flag and the init command's
 * IsWorking keep runs from overlapping.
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
    public class StartExtensionNodeJsCommand
    {
        private static readonly RoutedUICommand _startExtensionNodeJs;
        private static readonly ILog _logger = LogManager.GetLogger(typeof (StartExtensionNodeJsCommand));
        /// <summary>
        /// Shared by all elements the command is raised on; true from the start of BeginExecute
        /// until the continuation runs or setup throws.
        /// </summary>
        private static bool _isWorking = false;
        /// <summary>
        /// Read and reset in the continuation; while it is set, the result is replaced by an empty
        /// status message.
        /// </summary>
        private static bool _isCancelled = false;

        public static RoutedUICommand Instance
        {
            get { return _startExtensionNodeJs; }
        }

        static StartExtensionNodeJsCommand()
        {
            _startExtensionNodeJs = new RoutedUICommand("StartExtensionNodeJsCommand",
                "StartExtensionNodeJsCommand", typeof (StartExtensionNodeJsCommand));
            CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
                new CommandBinding(_startExtensionNodeJs, BeginExecute, CanExecute));
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when this start is idle and InitNodeJsCommand reports that it is not
            // working.
            e.CanExecute = !_isWorking && !InitNodeJsCommand.IsWorking;
        }

        private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var dialogViewModel = fe?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                
                // A request that reaches the handler while a start is running is logged and
                // dropped.
                if (_isWorking)
                {
                    _logger.Error("Start Collaboration Node.js: command is already working");
                    return;
                }

                // A running collaboration init also blocks this start.
                if (InitCollaborationNodeJs.IsWorking)
                {
                    _logger.Error("Init Collaboration Node.js: command is already working");
                    return;
                }

                // Raised before the task is created, so CanExecute and the guard above see the
                // command as busy for the whole run.
                _isWorking = true;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = true;
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString(
                            "ServiceConfigurationDialog_StartOfExtensionNodeJsInProgress");
                }

                // The client call blocks, so it runs on the thread pool rather than on the UI
                // thread.
                var beginExecute = Task.Factory.StartNew(() => { return Execute(dialogViewModel); });
                // Scheduled on the UI synchronization context captured here, so view-model updates
                // and MessageBox calls happen on the UI thread.
                beginExecute.ContinueWith(t =>
                {
                    _isWorking = false;

                    if (dialogViewModel != null)
                    {
                        dialogViewModel.IsConfigurationValidationBusy = false;
                    }

                    if (_isCancelled)
                    {
                        _isCancelled = false;
                        dialogViewModel.ConfigurationValidationStatusMessage = string.Empty;
                        return;
                    }

                    // The failed message is chosen only when Execute threw; a normal return goes
                    // to the success branch whatever bool it returned.
                    if (beginExecute.IsFaulted
                        && beginExecute.Exception != null)
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = false;
                            dialogViewModel.ConfigurationValidationStatusMessage =
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfExtensionNodeJsFailed");
                        }
                        else
                        {
                            MessageBox.Show(
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfExtensionNodeJsFailed"),
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfExtensionNodeJsFailed_Title"),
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
                                    "ServiceConfigurationDialog_StartOfExtensionNodeJsCompleted");

                            // A true result appends the process-killed note after a line break.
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
                                "ServiceConfigurationDialog_StartOfExtensionNodeJsCompleted"),
                                LocalizationManager.Instance.LocalizeString(
                                    "ServiceConfigurationDialog_StartOfExtensionNodeJsCompleted_Title"),
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }

                    // Asks WPF to re-query CanExecute so controls bound to this command are
                    // enabled again.
                    CommandManager.InvalidateRequerySuggested();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exception)
            {
                // Covers only synchronous setup; busy state and flag are reset here because no
                // continuation will run.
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
            // Blocking call; the bool it returns becomes t.Result in the continuation and decides
            // whether the process-killed note is shown.
            return ServiceStarterDuplexServiceClient.StartNodeJsForExtensions(dialogViewModel.GetEndpointInformation());
        }
    }
}
