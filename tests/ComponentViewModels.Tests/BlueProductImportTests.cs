/*
 * Tests the product import dialog over the faked client. The project's import menu queries the
 * dialog's settings and shows the dialog. Connecting sends those settings to the import service
 * and takes in the projects it returns, disconnecting clears them, and an import the server
 * refuses is rolled back. The Settings and Project helpers fill the dialog data with fixed
 * connection values so tests can compare what was sent. The last test swaps in its own server that
 * supports conversations, to watch the start, operation and rollback steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class BlueProductImportTests
    {
        /// <summary>
        /// Operation names are recorded as this service id, a slash and the operation id.
        /// </summary>
        private const string Service = "Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.BlueProductImportService";
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);

        public BlueProductImportTests() => Component.Start();

        /// <summary>
        /// Every call yields the same connection fields; only the connected flag and the project
        /// list vary, so tests can compare the sent data field by field.
        /// </summary>
        private static BlueProductImportDialogData Settings(bool connected, params BlueProjectViewData[] projects) => new BlueProductImportDialogData
        {
            EntityId = ProjectId,
            OracleHost = "blue-db", OraclePort = "1521", OracleService = "BLUE", OracleUser = "reader", OracleUserPassword = "secret", OracleSchema = "INSTEP",
            ContentPath = "/content",
            IsConnected = connected,
            BlueProjects = new ViewDataCollection<BlueProjectViewData>(projects.ToList())
        };

        /// <summary>
        /// Only the id and name vary; the state is fixed at 2 for every project.
        /// </summary>
        private static BlueProjectViewData Project(long id, string name) => new BlueProjectViewData { ProjectId = id, ProjectName = name, ProjectState = 2 };

        [Fact]
        public void ImportMenu_ShowsTheImportDialogOfTheProject()
        {
            // Any query for the dialog gets unconnected settings with no projects.
            Component.Server.QueryAnswer = request => Settings(false);
            var menu = new ViewModel();
            // A plain view model on the project with write access is the menu's target; it gets a
            // new EntityId with the same type and id, not the shared instance.
            menu.Init(new EntityId(ProjectId.EntityTypeId, ProjectId.Id, 1) { ElementAccessKind = AccessKind.Write }, null);
            IViewModelCommand command = new ProjectImportMenuCommandsGetProjectFromInstepBlueCommand();

            command.Execute(menu, null);

            // The dialog shown is the import dialog filled from the query answer, so its schema is
            // the one Settings sets.
            var dialog = Assert.IsType<BlueProductImportDialogModel>(Component.View.ShownDialogs.Single());
            Assert.Equal("INSTEP", dialog.OracleSchema);
            // The settings were queried for the project the menu ran on.
            Assert.Equal(ProjectId, Component.Server.Queries.Single().ViewDataId.EntityId);
        }

        [Fact]
        public void Dialog_ConnectSendsTheSettingsAndListsTheProjectsTheServerFound()
        {
            var dialog = Component.Loaded<BlueProductImportDialogModel>(Settings(false));
            var found = Settings(true, Project(7, "Pump"), Project(9, "Valve"));
            // The returned subtree takes the dialog's instance id, so the dialog's own data comes
            // back connected with two projects.
            found.InstanceId = dialog.InstanceId;
            Component.Server.OperationSubTrees = new List<ViewData> { found };

            Component.Command(dialog, typeof(BlueProductImportDialogConnectAndGetProjectsCommand)).Execute(dialog, null);

            // Connecting runs exactly one operation, ConnectAndQueryProjects on the import
            // service.
            Assert.Equal(new[] { Service + "/ConnectAndQueryProjects" }, Component.Server.Operations);
            var sent = Assert.IsType<BlueProductImportDialogData>(Component.Server.OperationInputs.Single());
            // The dialog sends its current settings unchanged; the expected values are listed in
            // the order Settings fills them.
            Assert.Equal(new[] { "blue-db", "1521", "BLUE", "reader", "secret", "INSTEP", "/content" },
                new[] { sent.OracleHost, sent.OraclePort, sent.OracleService, sent.OracleUser, sent.OracleUserPassword, sent.OracleSchema, sent.ContentPath });
            // After the call the dialog reflects the server's answer: connected, with the projects
            // in the order returned and their ids kept.
            Assert.True(dialog.IsConnected);
            Assert.Equal(new[] { "Pump", "Valve" }, dialog.BlueProjects.Select(p => p.ProjectName));
            Assert.Equal(9, dialog.BlueProjects.Last().ProjectId);
        }

        [Fact]
        public void Dialog_DisconnectForgetsTheProjectsAndTheSelection()
        {
            var dialog = Component.Loaded<BlueProductImportDialogModel>(Settings(true, Project(7, "Pump")));
            // Project 7 is selected so the test can see the selection reset to 0.
            dialog.SelectedProjectId = 7;

            Component.Command(dialog, typeof(BlueProductImportDialogDisconnectCommand)).Execute(dialog, null);

            Assert.False(dialog.IsConnected);
            Assert.Empty(dialog.BlueProjects);
            // A value of 0 here means no project is selected.
            Assert.Equal(0, dialog.SelectedProjectId);
        }

        [Fact]
        public void Dialog_ImportTheServerRefusesIsRolledBackAndReportedAsFailed()
        {
            var dialog = Component.Loaded<BlueProductImportDialogModel>(Settings(true, Project(7, "Pump")));
            dialog.SelectedProjectId = 7;
            // The command is taken before the view model service is replaced below.
            var import = Component.Command(dialog, typeof(BlueProductImportDialogImportBlueProductsCommand));
            // A second client setup over ConversationServer replaces the static view model
            // service, so the import runs inside a server conversation that the fake refuses.
            var server = new ConversationServer();
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(Component.View);

            // The server's exception reaches the caller with its message unchanged.
            Assert.Equal("The import is refused.", Assert.Throws<InvalidOperationException>(() => import.Execute(dialog, null)).Message);

            // The conversation is started, the import operation is attempted, and after its
            // failure the conversation is rolled back; it is never committed.
            Assert.Equal(new[] { "start", "ImportBlueProduct", "rollback" }, server.Steps);
            // The dialog ends in the failed state, with no import running and the selection
            // cleared.
            Assert.True(dialog.ImportFailed);
            Assert.False(dialog.ImportSucceeded);
            Assert.False(dialog.IsImportInProgress);
            Assert.Equal(0, dialog.SelectedProjectId);
        }

        /// <summary>Opens conversations, refuses to start the import in one and records each step.</summary>
        private class ConversationServer : Server, IRiaService, IRiaConversationService
        {
            /// <summary>
            /// The calls received, in order: "start", each operation id, then "rollback".
            /// </summary>
            public List<string> Steps = new List<string>();

            /// <summary>
            /// Records the start and returns conversation data in the requested mode.
            /// </summary>
            ConversationData IRiaConversationService.StartConversation(SessionInfo s, ConversationMode m)
            {
                Steps.Add("start");
                return new ConversationData(m);
            }

            /// <summary>
            /// Records the operation id, then refuses every operation with the message the test
            /// expects.
            /// </summary>
            void IRiaService.BeginExecuteOperation(SessionInfo s, ConversationData c, string ms, string op, ViewDataId ctx, IEnumerable<ViewData> i, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
            {
                Steps.Add(op);
                throw new InvalidOperationException("The import is refused.");
            }

            /// <summary>
            /// Records the rollback and does nothing else.
            /// </summary>
            void IRiaConversationService.RollbackConversation(SessionInfo s, ConversationData c) => Steps.Add("rollback");
        }
    }
}
