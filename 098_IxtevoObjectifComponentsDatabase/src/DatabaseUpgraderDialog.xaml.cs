/*
 * A WPF window for upgrading a database. It finds a server, connects to list its databases and
 * upgrades the chosen one, all through one DatabaseUpgraderDialogModel that is also the
 * DataContext. Each button handler makes a new command object and passes it the shared model. The
 * commands write into the model and the bindings show the changes. Every command goes through Run,
 * which reports success as a bool that the handlers use to switch the connection state or to
 * confirm the upgrade.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.Const;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels.Commands;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader
{
    /// <summary>
    /// Interaction logic for DatabaseUpgraderDialog.xaml: each button runs its command against the
    /// dialog model; a failing command is shown in a message box.
    /// </summary>
    public partial class DatabaseUpgraderDialog : Window
    {
        private readonly DatabaseUpgraderDialogModel _dialogModel;

        public DatabaseUpgraderDialog()
        {
            InitializeComponent();

            _dialogModel = new DatabaseUpgraderDialogModel();
            // Commands write only into this model, so the bindings are how their results reach the
            // screen.
            DataContext = _dialogModel;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The secure password is copied on every change because a PasswordBox password is not
            // bindable; commands read it from the model.
            _dialogModel.Password = PbPassword.SecurePassword;
        }

        private void OnSearchDbServer(object sender, RoutedEventArgs e)
        {
            Run(() =>
            {
                // IsChecked is a nullable bool, so an undetermined checkbox counts as unchecked.
                // This command gives no result, so only an exception makes Run return false.
                new DatabaseUpgraderDialogSearchDbServerCommand().Execute(_dialogModel, CbLocalOnly.IsChecked == true);
                return true;
            });
        }

        /// <summary>
        /// Connecting lists the upgradable databases of the server; a second click disconnects.
        /// </summary>
        private void OnConnect(object sender, RoutedEventArgs e)
        {
            if (_dialogModel.IsConnected)
            {
                // Disconnecting runs no command: it clears the selection and the list and restores
                // the connect label.
                _dialogModel.IsConnected = false;
                _dialogModel.DatabaseName = null;
                _dialogModel.AvailableDatabases = new List<DatabaseInfo>();
                _dialogModel.BtnConnectedLabel = "Verbinden";
                return;
            }

            // The state and label switch only when the search returns true; a false result or an
            // exception leaves the dialog disconnected.
            if (Run(() => new DatabaseUpgraderDialogSearchDatabasesCommand().Execute(_dialogModel)))
            {
                _dialogModel.IsConnected = true;
                _dialogModel.BtnConnectedLabel = "Trennen";
            }
        }

        private void OnUpgradeDatabase(object sender, RoutedEventArgs e)
        {
            if (Run(() => new DatabaseUpgraderDialogUpgradeDatabaseCommand().Execute(_dialogModel)))
            {
                MessageBox.Show(this, $"{_dialogModel.DatabaseName}: upgraded.", ApplicationProperties.MessageTitel, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private bool Run(Func<bool> command)
        {
            try
            {
                // The cursor is reset in finally, whether the command returns or throws.
                Mouse.OverrideCursor = Cursors.Wait;
                return command();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ApplicationProperties.MessageTitel, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
