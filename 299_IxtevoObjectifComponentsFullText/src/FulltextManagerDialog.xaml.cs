/*
 * Code behind a dialog for managing full-text indexes: finding servers, connecting to a server and
 * a database, running index scripts and exporting the configuration. Every button handler hands
 * its command to Run, which shows a wait cursor, turns an exception into an error message box and
 * returns false on failure; the returned bool decides the dialog's next state. The Connect button
 * toggles between connecting and disconnecting. After an index command has executed scripts, the
 * database is reconnected so its information is read again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    /// <summary>
    /// Interaction logic for FulltextManagerDialog.xaml: each button runs its command against the
    /// dialog model or the opened database's model; a failing command is shown in a message box.
    /// </summary>
    public partial class FulltextManagerDialog : Window
    {
        /// <summary>
        /// Created once in the constructor and set as DataContext, so the commands and the bindings
        /// share the same state.
        /// </summary>
        private readonly FullTextManagerViewModel _dialogModel;

        public FulltextManagerDialog()
        {
            InitializeComponent();

            _dialogModel = new FullTextManagerViewModel();
            DataContext = _dialogModel;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The SecurePassword is copied into the model on every change.
            _dialogModel.Password = PbPassword.SecurePassword;
        }

        private void OnSearchAvailableServers(object sender, RoutedEventArgs e)
        {
            Run(() =>
            {
                // An indeterminate checkbox (null) counts as unchecked.
                new SearchAvailableServersCommand().Execute(_dialogModel, CbLocalOnly.IsChecked == true);
                return true;
            });
        }

        /// <summary>
        /// Connecting lists the server's databases of the current schema; a second click
        /// disconnects.
        /// </summary>
        private void OnConnect(object sender, RoutedEventArgs e)
        {
            // Disconnecting clears the database state before the server state and resets the
            // database list to an empty list rather than null; the button text is switched in
            // code.
            if (_dialogModel.IsServerConnected)
            {
                _dialogModel.IsDatabaseConnected = false;
                _dialogModel.DatabaseFullTextInfo = null;
                _dialogModel.IsServerConnected = false;
                _dialogModel.DatabaseName = null;
                _dialogModel.AvailableDatabases = new List<DatabaseInfo>();
                BtConnect.Content = "Verbinden";
                return;
            }

            // The server counts as connected only when SearchDatabasesCommand returns true without
            // throwing.
            if (Run(() => new SearchDatabasesCommand().Execute(_dialogModel)))
            {
                _dialogModel.IsServerConnected = true;
                BtConnect.Content = "Trennen";
            }
        }

        private void OnConnectDatabase(object sender, RoutedEventArgs e)
        {
            // A failing or throwing connect leaves the database marked as not connected;
            // RunIndexCommand also calls this handler, with null event arguments.
            if (!Run(() => new ConnectDatabaseCommand().Execute(_dialogModel)))
            {
                _dialogModel.IsDatabaseConnected = false;
            }
        }

        private void OnCreateIndexes(object sender, RoutedEventArgs e)
        {
            RunIndexCommand(() => new CreateIndexesCommand().Execute(_dialogModel.DatabaseFullTextInfo));
        }

        private void OnMergeIndexes(object sender, RoutedEventArgs e)
        {
            RunIndexCommand(() => new MergeIndexesCommand().Execute(_dialogModel.DatabaseFullTextInfo));
        }

        private void OnMaintainIndexes(object sender, RoutedEventArgs e)
        {
            RunIndexCommand(() => new MaintainIndexesCommand().Execute(_dialogModel.DatabaseFullTextInfo));
        }

        /// <summary>
        /// After the scripts ran, the database is read again, so status, settings and actions show
        /// the indexes as they are now.
        /// </summary>
        private void RunIndexCommand(Func<CreateIndexesCommandInfo> indexCommand)
        {
            CreateIndexesCommandInfo info = null;
            // The database is read again only when scripts were executed; a false result or an
            // exception skips the reload.
            if (Run(() => (info = indexCommand()).ScriptsExecuted))
            {
                OnConnectDatabase(this, null);
            }
        }

        private void OnExportConfiguration(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "XML File (*.xml)|*.xml",
                FileName = _dialogModel.DatabaseName
            };
            // Cancelling the file dialog exports nothing.
            if (saveFileDialog.ShowDialog(this) != true)
            {
                return;
            }

            Run(() =>
            {
                ConfigurationExporter.ExportConfiguration(_dialogModel.DatabaseFullTextInfo, saveFileDialog.FileName);
                return true;
            });
        }

        /// <summary>
        /// The cursor is reset in finally, so it is cleared after failures too; the message box
        /// shows only the exception's Message.
        /// </summary>
        private bool Run(Func<bool> command)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                return command();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
