/*
 * Asks the service starter client to start the SignalR server at the endpoint taken from the
 * dialog model, then writes the outcome into the model's status message and ConfigurationIsValid.
 * The call runs synchronously inside the command handler, so the UI waits until it returns.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using log4net;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class StartSignalRServerCommand
    {
        #region Attributes

        private static readonly RoutedUICommand _startSignalRServerCommand;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StartSignalRServerCommand));
        #endregion

        #region Properties

        public static RoutedUICommand Instance
        {
            get { return _startSignalRServerCommand; }
        }

        #endregion

        #region Construction

        static StartSignalRServerCommand()
        {
            _startSignalRServerCommand = new RoutedUICommand("StartSignalRServer", "StartSignalRServer", typeof(StartSignalRServerCommand));
            // The class binding on FrameworkElement lets any element route this command; the
            // dialog model is taken from the sender's DataContext.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), 
                new CommandBinding(_startSignalRServerCommand, Executed, CanExecute));
        }

        #endregion

        #region Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; no busy flag is kept for this command.
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var dialogViewModel = fe?.DataContext as ServiceConfigurationDialogModel;
            try
            {
                // A true result counts as started. A false result or any exception both produce
                // the failure text followed, on a new line, by the log-file hint.
                if (ServiceStarterDuplexServiceClient.StartSignalRServer(dialogViewModel.GetEndpointInformation()))
                {
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StartOfSignalRCompleted");
                    dialogViewModel.ConfigurationIsValid = true;
                }
                else
                {
                    dialogViewModel.ConfigurationIsValid = false;
                    dialogViewModel.ConfigurationValidationStatusMessage =
                        LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StartOfSignalRFailed");
                    dialogViewModel.ConfigurationValidationStatusMessage += Environment.NewLine +
                        LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SeeLogFile");
                }
            }
            catch
            {
                // Catches every exception, including ones from GetEndpointInformation, and reports
                // them the same way as a false result.
                dialogViewModel.ConfigurationIsValid = false;
                dialogViewModel.ConfigurationValidationStatusMessage =
                    LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_StartOfSignalRFailed");
                dialogViewModel.ConfigurationValidationStatusMessage += Environment.NewLine +
                    LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SeeLogFile");
            }
        }
        #endregion
    }
}
