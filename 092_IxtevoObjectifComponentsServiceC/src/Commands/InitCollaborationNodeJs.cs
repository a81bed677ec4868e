/*
 * Wires a routed WPF command that installs Node.js if it is missing and then sets up the WebRTC
 * collaboration service, or offers to reinitialize that service when Node.js is already present.
 * BeginExecute runs on the UI thread. It sets the static _isWorking flag and marks the optional
 * dialog view model busy, then hands the work to InitNodeJs on a background task. A continuation
 * scheduled back on the UI thread clears the busy state and reports success, failure or
 * cancellation. The worker signals a user cancel through the static _isCancelled flag, which the
 * continuation reads and resets. When the sender's DataContext is not a
 * ServiceConfigurationDialogModel, results go to message boxes instead of the dialog status line.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using log4net;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.ServiceProcess;
using System.Security.Cryptography.X509Certificates;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using System.Windows.Interop;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class InitCollaborationNodeJs
    {
        #region Private Fields

        /// <summary>
        /// Assigned in the static constructor, after the field initializer below has already
        /// created the command.
        /// </summary>
        private static readonly ILog _logger;
        /// <summary>
        /// The field initializer runs before the static constructor body, so the class binding
        /// registered there never sees a null command.
        /// </summary>
        private static readonly RoutedUICommand _initCollaborationNodeJs = new RoutedUICommand("InitCollaborationNodeJs", "InitCollaborationNodeJs", typeof(InitCollaborationNodeJs));

        #endregion

        /// <summary>
        /// Shared by every element the class binding serves, so only one run of this command can be
        /// in progress in the process; CanExecute and BeginExecute both check it.
        /// </summary>
        private static bool _isWorking = false;
        /// <summary>
        /// Set by the worker when the user declines reinitialization and cleared by the
        /// continuation, which then skips the success and failure reporting.
        /// </summary>
        private static bool _isCancelled = false;

        #region Public Properties

        /// <summary>
        /// Reading this, or any other static member, first runs the static constructor, which is
        /// what registers the command binding.
        /// </summary>
        public static RoutedUICommand Instance { get { return _initCollaborationNodeJs; } }

        public static bool IsWorking { get { return _isWorking; } }

        #endregion

        #region Constructor

        static InitCollaborationNodeJs()
        {
            // Registered as a class binding on FrameworkElement so any element handles the
            // command; the sender passed to the handlers is that element, whose DataContext
            // supplies the optional view model.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_initCollaborationNodeJs, BeginExecute, CanExecute));
            _logger = LogManager.GetLogger(typeof(InitCollaborationNodeJs));
        }

        #endregion

        #region Private Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewModel = (sender as FrameworkElement)?.DataContext as ServiceConfigurationDialogModel;
            // Enabled while no run is in progress, unless the DataContext is a
            // ServiceConfigurationDialogModel in read-only mode; a missing or differently typed
            // DataContext does not disable it.
            e.CanExecute = !_isWorking && (viewModel == null || !viewModel.IsReadOnly);
        }

        private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Null when the sender is not a FrameworkElement or its DataContext is another type;
            // every later view-model step is guarded for that case.
            var dialogViewModel = (sender as FrameworkElement)?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                // Guards against a second invocation that arrives before CanExecute is requeried;
                // the duplicate is logged and ignored.
                if (_isWorking)
                {
                    _logger.Error("Init Node.js: command is already working");
                    return;
                }
                _isWorking = true;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = true;
                    dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationInProgress");
                }
                // The worker runs off the UI thread and receives the possibly null view model.
                var task = Task.Factory.StartNew(() =>
                {
                    Execute(dialogViewModel);
                });
                // Scheduled on the synchronization context captured here on the UI thread, so the
                // view-model updates and message boxes below run there once the worker ends,
                // whether it succeeded, threw or was cancelled.
                task.ContinueWith((Task t) =>
                {
                    // Cleared first so that every outcome, including cancellation, frees the
                    // command again.
                    _isWorking = false;
                    if (dialogViewModel != null)
                    {
                        dialogViewModel.IsConfigurationValidationBusy = false;
                    }

                    if (_isCancelled)
                    {
                        // Reset so the next run starts uncancelled; the status text is cleared and
                        // neither ConfigurationIsValid nor a message box is touched.
                        _isCancelled = false;
                        if (dialogViewModel != null)
                            dialogViewModel.ConfigurationValidationStatusMessage = string.Empty;
                        return;
                    }

                    // The worker shows its errors and then rethrows them, so any error faults the
                    // task and ends here as failure.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = false;
                            dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationFailed");
                        }
                        else
                        {
                            MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationFailed"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationFailed_Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }                           
                    }
                    else
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = true;
                            dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationCompleted");
                        }
                        else
                        {
                            MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationCompleted"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfCollaborationCompleted_Title"),MessageBoxButton.OK,MessageBoxImage.Asterisk);
                        }
                    }
                    // Makes WPF query CanExecute again now that _isWorking is false, since this
                    // change does not come from user input.
                    CommandManager.InvalidateRequerySuggested();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                // Only failures while starting the task land here; errors inside the worker reach
                // the continuation instead.
                _logger.Error(ex);
                _isWorking = false;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = false;
                }
            }
        }

        private static void Execute(ServiceConfigurationDialogModel dialogViewModel)
        {
            InitNodeJs(dialogViewModel);
        }

        /// <summary>
        /// Chooses between a fresh install and a reinitialization; an exception handed back through
        /// the out parameter of TryInitWebRTCService is thrown so it reaches the catch below.
        /// </summary>
        private static void InitNodeJs(ServiceConfigurationDialogModel dialogViewModel)
        {
            try
            {
                if (!ObjectifNodeService.IsNodeJsInstalled(out _))
                {
                    ObjectifNodeService.InstallNodeJs();
                    // Reached only after InstallNodeJs returns normally; if the install throws,
                    // the service setup and the installed notice are skipped.
                    ObjectifWebRTCService.TryInitWebRTCService(out var ex);
                    if (ex != null)
                        throw ex;

                    MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_NodeJsInstalled_Message"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_NodeJsInstalled_Title"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ReinitializeCollaborationService_Question"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ReinitializeCollaborationService_Title"), MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    // Reached only when the user answers Yes; No and Cancel both fall through to
                    // the cancel branch.
                    ObjectifWebRTCService.TryInitWebRTCService(out var ex);
                    if (ex != null)
                        throw ex;
                }
                else
                {
                    // Marks a user cancel; the task still completes normally, and the continuation
                    // turns this flag into a cleared status instead of a success report.
                    _isCancelled = true;
                    _isWorking = false;
                }
            }
            catch (Exception ex)
            {
                // Shows the raw exception text to the user, then rethrows so the task faults.
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        #endregion
    }
}
