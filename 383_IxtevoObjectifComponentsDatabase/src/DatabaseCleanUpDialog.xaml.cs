/*
 * Code-behind of the database clean-up window. It creates one DatabaseCleanUpDialogModel as the
 * binding source, and each button builds a fresh command object that acts on that model. Server
 * search, connect, revision loading and clean-up run through Run, which shows a wait cursor and
 * turns exceptions into an error box with false as the result. After a clean-up the removed
 * revisions are taken off the model's list and the log dialog opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Const;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Dialogs;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels.Commands;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp
{
    /// <summary>
    /// Interaction logic for DatabaseCleanUpDialog.xaml: each button runs its command against the
    /// dialog model; a failing command is shown in a message box.
    /// </summary>
    public partial class DatabaseCleanUpDialog : Window
    {
        private readonly DatabaseCleanUpDialogModel _dialogModel;

        public DatabaseCleanUpDialog()
        {
            InitializeComponent();

            _dialogModel = new DatabaseCleanUpDialogModel();
            // Set after the model exists so the XAML bindings resolve against it.
            DataContext = _dialogModel;

            // The log entries keep their text in the language they were localized in.
            LocalizationManager.Instance.CultureChanged += (sender, e) => _dialogModel.LocalizeEntries();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // A PasswordBox password cannot be bound, so the model is given the secure value on
            // each change.
            _dialogModel.Password = PbPassword.SecurePassword;
        }

        private void OnSearchDbServer(object sender, RoutedEventArgs e)
        {
            Run(() =>
            {
                // IsChecked is nullable; only a ticked box (true) is passed as true, and the
                // indeterminate state counts as unticked. Success is reported whenever Execute
                // returns without throwing.
                new DatabaseCleanUpDialogModelSearchDbServerCommand().Execute(_dialogModel, CbLocalOnly.IsChecked == true);
                return true;
            });
        }

        /// <summary>
        /// Connecting lists the databases of the server; a second click disconnects.
        /// </summary>
        private void OnConnect(object sender, RoutedEventArgs e)
        {
            if (_dialogModel.IsConnected)
            {
                // Disconnecting runs no command: it only clears the selection and the list and
                // restores the button label.
                _dialogModel.IsConnected = false;
                _dialogModel.DatabaseName = null;
                _dialogModel.AvailableDatabases = new List<DatabaseInfo>();
                _dialogModel.BtnConnectedLabel = "Verbinden";
                return;
            }

            // The flag and the label change only when the command reports true; an exception or
            // false leaves the dialog disconnected.
            if (Run(() => new DatabaseCleanUpDialogModelSearchDatabasesCommand().Execute(_dialogModel)))
            {
                _dialogModel.IsConnected = true;
                _dialogModel.BtnConnectedLabel = "Trennen";
            }
        }

        private void OnLoadRevisionsToCleanUp(object sender, RoutedEventArgs e)
        {
            Run(() => new DatabaseCleanUpDialogModelLoadRevisionsToCleanUpCommand().Execute(_dialogModel));
        }

        /// <summary>
        /// The revisions that were removed leave the list; the log of the run is kept on the model
        /// and shown.
        /// </summary>
        private void OnCleanUpSelectedRevisions(object sender, RoutedEventArgs e)
        {
            DatabaseCleanUpLogViewModel cleanUpLog = null;
            // The lambda stores the log and succeeds only when it is non-null; the ||
            // short-circuit reads IsOperationCancelledByUser only in that case. A cancelled run
            // leaves the list and the stored log as they were.
            if (!Run(() => (cleanUpLog = new DatabaseCleanUpDialogModelCleanUpSelectedRevisionsCommand().Execute(_dialogModel)) != null)
                || cleanUpLog.IsOperationCancelledByUser)
            {
                return;
            }

            foreach (DeletedElementRevisionViewModel removedRevision in _dialogModel.DeletedElementRevisionsToCleanUp
                         .Where(r => cleanUpLog.RemovedProjectRevisionsIds.Contains(r.UniqueIdentifier)).ToList())
            {
                _dialogModel.DeletedElementRevisionsToCleanUp.Remove(removedRevision);
            }

            _dialogModel.DatabaseCleanUpLog = cleanUpLog;
            OnShowLog(sender, e);
        }

        private void OnShowLog(object sender, RoutedEventArgs e)
        {
            var logDialog = new CleanupRevisionsLogDialog
            {
                Owner = this,
                DataContext = _dialogModel.DatabaseCleanUpLog
            };
            // Modal and owned by this window, showing the log the model holds at the time.
            logDialog.ShowDialog();
        }

        private bool Run(Func<bool> command)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                return command();
            }
            catch (Exception ex)
            {
                // The error box appears while the wait cursor is still set; finally clears the
                // cursor afterwards, on success and failure alike.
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
