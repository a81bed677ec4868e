/*
 * Wires a routed WPF command that installs Node.js when it is missing and sets up the extension
 * service, or asks whether to reinitialize that service when Node.js is already installed. The
 * flow matches InitCollaborationNodeJs. BeginExecute flags the run through the static _isWorking
 * field and the optional dialog view model, then starts InitNodeJs on a background task. A
 * UI-thread continuation reports the outcome in the dialog status line or, without a
 * ServiceConfigurationDialogModel, in a message box. A declined reinitialization sets the static
 * _isCancelled flag, which the continuation reads and resets to skip reporting. These flags belong
 * to this class alone and are not shared with InitCollaborationNodeJs.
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

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class InitNodeJsCommand
    {
        #region Private Fields

        private static readonly ILog _logger;
        /// <summary>
        /// The field initializer runs before the static constructor, so the binding registered
        /// there gets this instance.
        /// </summary>
        private static readonly RoutedUICommand _initNodeJsCommand = new RoutedUICommand("InitNodeJsCommand", "InitNodeJsCommand", typeof(InitNodeJsCommand));

        #endregion

        /// <summary>
        /// A process-wide guard: while it is true, CanExecute disables the command and BeginExecute
        /// refuses a second start.
        /// </summary>
        private static bool _isWorking = false;
        /// <summary>
        /// Raised by InitNodeJs when the user declines reinitialization; only the continuation
        /// resets it.
        /// </summary>
        private static bool _isCancelled = false;

        #region Public Properties

        public static RoutedUICommand Instance { get { return _initNodeJsCommand; } }

        public static bool IsWorking { get { return _isWorking; } }

        #endregion

        #region Constructor

        static InitNodeJsCommand()
        {
            // Class binding on FrameworkElement: whichever element the command is raised on
            // becomes the sender, and its DataContext is checked for the view model.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_initNodeJsCommand, BeginExecute, CanExecute));
            _logger = LogManager.GetLogger(typeof(InitNodeJsCommand));
        }

        #endregion

        #region Private Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewModel = (sender as FrameworkElement)?.DataContext as ServiceConfigurationDialogModel;
            // A read-only ServiceConfigurationDialogModel disables the command; with a null or
            // differently typed DataContext, the result depends only on _isWorking.
            e.CanExecute = !_isWorking && (viewModel == null || !viewModel.IsReadOnly);
        }

        private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // May be null; the command still runs and reports through message boxes instead.
            var dialogViewModel = (sender as FrameworkElement)?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                // Catches a start that arrives before CanExecute is requeried; it is logged and
                // dropped.
                if (_isWorking)
                {
                    _logger.Error("Init Node.js: command is already working");
                    return;
                }
                _isWorking = true;
                if (dialogViewModel != null)
                {
                    dialogViewModel.IsConfigurationValidationBusy = true;
                    dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionInProgress");
                }
                // Runs the install off the UI thread, so the dialog keeps processing input while
                // the busy flag is shown.
                var task = Task.Factory.StartNew(() =>
                {
                    Execute(dialogViewModel);
                });
                // Runs on the UI thread's synchronization context once the worker finishes in any
                // state, so the view-model and MessageBox calls here execute on that thread.
                task.ContinueWith((Task t) =>
                {
                    _isWorking = false;
                    if (dialogViewModel != null)
                    {
                        dialogViewModel.IsConfigurationValidationBusy = false;
                    }

                    // A cancelled run leaves ConfigurationIsValid as it was and clears the status
                    // message set at the start.
                    if (_isCancelled)
                    {
                        _isCancelled = false;
                        if (dialogViewModel != null)
                            dialogViewModel.ConfigurationValidationStatusMessage = string.Empty;
                        return;
                    }

                    // InitNodeJs shows its errors and then rethrows them, so any error faults the
                    // task and ends here as failure.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = false;
                            dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionFailed");
                        }
                        else
                        {
                            MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionFailed"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionFailed_Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }                           
                    }
                    else
                    {
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.ConfigurationIsValid = true;
                            dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionCompleted");
                        }
                        else
                        {
                            MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionCompleted"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfExtensionCompleted_Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    // Makes WPF re-evaluate CanExecute so that controls bound to this command are
                    // enabled again.
                    CommandManager.InvalidateRequerySuggested();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                // Reached only by exceptions during setup; the flags are rolled back so the
                // command can be used again.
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
            InitNodeJs();
        }

        /// <summary>
        /// Installs Node.js and the extension service when Node.js is absent; otherwise asks before
        /// reinitializing the extension service.
        /// </summary>
        private static void InitNodeJs()
        {
            try
            {                  
                if (!ObjectifNodeService.IsNodeJsInstalled(out _))
                {
                    ObjectifNodeService.InstallNodeJs();
                    // The setup result comes back as an out exception; a non-null value is thrown
                    // so the task faults and the continuation reports failure.
                    ObjectifExtensionService.TryInitExtensionService(out var ex);
                    if (ex != null)
                        throw ex;

                    MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_NodeJsInstalled_Message"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_NodeJsInstalled_Title"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ReinitializeExtensionService_Question"), LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ReinitializeExtensionService_Title"), MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    // Only a Yes answer reinitializes; No and Cancel are treated alike as a
                    // cancel.
                    ObjectifExtensionService.TryInitExtensionService(out var ex);
                    if (ex != null)
                        throw ex;
                }
                else
                {
                    // The task still ends normally; _isCancelled steers the continuation away from
                    // the success report.
                    _isCancelled = true;
                    _isWorking = false;
                }
            }
            catch (Exception ex)
            {
                // Shows the exception text, then rethrows to fault the task.
                MessageBox.Show(ex.Message);
                throw;
            }
        }
        #endregion
    }
}
