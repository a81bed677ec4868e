/*
 * Tests the REST API view models against scripted workspace rights and server failures. The tests
 * check when the synchronize command is offered, and that a failed project load keeps the dialog's
 * unsaved edits.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class RestApiTests
    {
        public RestApiTests() => Component.Start();

        /// <summary>
        /// Replaces the workspace's answer for the active user's rights, loads a new configuration
        /// for the given application and asks the synchronize command whether it can run.
        /// </summary>
        private static bool CanSynchronize(string application, ExportImportRights userRights)
        {
            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)userRights);
            var configuration = Component.Loaded<RestApiConfigurationViewModel>(new RestApiConfigurationViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "5", 1),
                Application = application,
            });
            return Component.Command(configuration, typeof(RestApiConfigurationViewSynchronizeRestApiConfigurationCommand)).CanExecute(configuration);
        }

        [Fact]
        public void Synchronize_IsOfferedByTheRightsForTheConfigurationsOwnTool()
        {
            // Only the rights for the configuration's own application count. For example, both
            // rights for the other application still give false in the second case.
            Assert.True(CanSynchronize("Jira", ExportImportRights.JiraImport));
            Assert.False(CanSynchronize("Jira", ExportImportRights.AzureImport | ExportImportRights.AzureExport));
            Assert.True(CanSynchronize("Azure DevOps", ExportImportRights.AzureExport));
            Assert.False(CanSynchronize("Azure DevOps", ExportImportRights.JiraExport | ExportImportRights.JiraImport));
        }

        [Fact]
        public void LoadProjects_ThatFailsKeepsTheDialogsUnsavedEdits()
        {
            var dialog = Component.Loaded<RestApiConfigurationDialogModel>(new RestApiConfigurationDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "5", 1),
                Url = "https://jira.example.org",
            });
            // Makes an unsaved edit, so the test can check that a failed load leaves it in place.
            dialog.Url = "https://jira.example.org/edited";
            dialog.IsDirty = true;
            // Every server operation throws, as a rejected login would.
            Component.Server.OperationAnswer = operation => throw new System.Exception("RestApiConfigurationDialog_LoadProjects_InvalidLogin");

            Component.Command(dialog, typeof(RestApiConfigurationDialogLoadProjectsCommand)).Execute(dialog, null);

            // The failure is shown on the dialog, while the edited URL stays dirty.
            Assert.True(dialog.LoadingProjectsFailed);
            Assert.True(dialog.IsDirty);
        }
    }
}
