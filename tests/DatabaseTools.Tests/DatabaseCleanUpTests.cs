/*
 * Tests the cleanup dialog's model without a server. Whether cleanup can run follows the
 * connection flag and the revisions' selection. The select-all box skips revisions hidden from the
 * list and turns indeterminate on a partial selection. The login fields follow the authentication
 * kind, and the run log is saved as JSON.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DatabaseTools.Tests
{
    /// <summary>
    /// DatabaseCleanUp (383): the jobs of its dialog that need neither a database nor a window.
    /// Searching servers and databases and loading deleted revisions wait for a SQL Server;
    /// deleting them also asks in a WPF message box (Windows only).
    /// </summary>
    public class DatabaseCleanUpTests
    {
        /// <summary>
        /// Wraps a minimal revision record whose name differs per identifier.
        /// </summary>
        private static DeletedElementRevisionViewModel Revision(string id)
        {
            return new DeletedElementRevisionViewModel(new ElementRevisionInfo { UniqueIdentifier = id, Name = "Project " + id });
        }

        [Fact]
        public void CleanUpIsOfferedOnlyWhileConnectedAndARevisionIsSelected()
        {
            var dialogModel = new DatabaseCleanUpDialogModel();
            var revision = Revision("a");
            dialogModel.AddDeletedElementRevisionToCleanUp(revision);

            // A selection alone is not enough while the dialog is not yet connected.
            revision.IsSelected = true;
            Assert.False(dialogModel.CanCleanUpRevisions);

            dialogModel.IsConnected = true;
            Assert.True(dialogModel.CanCleanUpRevisions);

            // Clearing the only selected revision turns cleanup off again, so the check depends on
            // the current selection, not on one made earlier.
            revision.IsSelected = false;
            Assert.False(dialogModel.CanCleanUpRevisions);
        }

        [Fact]
        public void SelectAllLeavesHiddenRevisionsOutAndShowsThePartialSelection()
        {
            var dialogModel = new DatabaseCleanUpDialogModel();
            var shown = Revision("a");
            var hidden = Revision("b");
            hidden.IsVisibleInList = false;
            dialogModel.AddDeletedElementRevisionToCleanUp(shown);
            dialogModel.AddDeletedElementRevisionToCleanUp(hidden);

            // Setting the box to true selects each revision visible in the list, and the hidden
            // one stays unselected.
            dialogModel.AllElementsAreChecked = true;

            Assert.True(shown.IsSelected);
            Assert.False(hidden.IsSelected);
            Assert.Equal(1, dialogModel.SelectedElementsCount);
            // With one of the two revisions selected, the three-state box reads null, its
            // indeterminate state.
            Assert.Null(dialogModel.AllElementsAreChecked);
        }

        [Fact]
        public void SqlServerLoginIsEditableBeforeConnectingWhileWindowsLoginIsTheCurrentUser()
        {
            var dialogModel = new DatabaseCleanUpDialogModel();
            // EndsWith allows for a prefix in front of the user name.
            Assert.EndsWith(Environment.UserName, dialogModel.Login);
            Assert.False(dialogModel.IsManualAuthenticationEnabled);

            dialogModel.CurrentAuthentication = AuthenticationKind.SqlServerAuthentication;
            Assert.Equal(string.Empty, dialogModel.Login);
            Assert.True(dialogModel.IsManualAuthenticationEnabled);

            // Once connected, even the SQL Server credentials are locked.
            dialogModel.IsConnected = true;
            Assert.False(dialogModel.IsManualAuthenticationEnabled);
        }

        [Fact]
        public void SavedLogHoldsTheRunWithEachProjectAndItsMessages()
        {
            var log = new DatabaseCleanUpLogViewModel { DatabaseName = "db", ExecutingUser = "sa" };
            var entry = new DatabaseCleanUpLogEntryViewModel { ProjectName = "P", UniqueIdentifier = "id-1", LogText = "failed", HasErrors = true };
            entry.Details.Add(new DatabaseCleanUpLogEntryDetailViewModel { Message = "timeout" });
            entry.Details.Add(new DatabaseCleanUpLogEntryDetailViewModel { Message = "deadlock" });
            log.AddLogEntry(entry);
            // A unique name in the temp folder keeps test runs apart, and the finally block
            // deletes the file even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

            try
            {
                log.SaveLogToFile(file);

                JObject saved = JObject.Parse(File.ReadAllText(file));
                Assert.Equal("db", (string)saved["DatabaseName"]);
                Assert.Equal("sa", (string)saved["ExecutingUser"]);
                JToken savedEntry = Assert.Single(saved["Entries"]);
                Assert.Equal("P", (string)savedEntry["ProjectName"]);
                // The saved JSON has its own key names: UniqueIdentifier is written as
                // ProjectIdentifier, LogText as Info, and the detail messages as
                // AdditionalMessages, in the order they were added.
                Assert.Equal("id-1", (string)savedEntry["ProjectIdentifier"]);
                Assert.Equal("failed", (string)savedEntry["Info"]);
                Assert.Equal(new[] { "timeout", "deadlock" }, savedEntry["AdditionalMessages"].ToObject<string[]>());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
