/*
 * Asks the service starter client to stop the SignalR server at the dialog model's endpoint and
 * records success or failure in the model. It runs synchronously in the command handler, and
 * unlike the start command, its failure message carries no log-file hint.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using log4net;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class StopSignalRServerCommand
    {
        #region Attributes

        private static readonly RoutedUICommand _stopSignalRServerCommand;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StopSignalRServerCommand));
        #endregion

        #region Properties

        public static RoutedUICommand Instance
        {
            get { return _stopSignalRServerCommand; }
        }

        #endregion

        #region Construction

        static StopSignalRServerCommand()
        {
            _stopSignalRServerCommand = new RoutedUICommand("StopSignalRServer", "StopSignalRServer", typeof(StopSignalRServerCommand));
            // The class binding on FrameworkElement lets any element in the tree handle the
            // command, with the model taken from the sender's DataContext.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), 
                new CommandBinding(_stopSignalRServerCommand, Executed, CanExecute));
        }

        #endregion

        #region Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; repeated requests each call the client again.
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var dialogViewModel = fe?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                // True sets the stop-completed message and marks the configuration valid; false
                // sets only the failure message.
                if (ServiceStarterDuplexServiceClient.StopSignalRServer(dialogViewModel.GetEndpointInformation()))
                {
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StopOfSignalRCompleted");
                    dialogViewModel.ConfigurationIsValid = true;
                }
                else
                {
                    dialogViewModel.ConfigurationIsValid = false;
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StopOfSignalRFailed");
                }
            }
            catch
            {
                // Any exception is reported with the same failure message as a false result.
                dialogViewModel.ConfigurationIsValid = false;
                dialogViewModel.ConfigurationValidationStatusMessage =
                    LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StopOfSignalRFailed");
            }
        }
        #endregion
    }
}
