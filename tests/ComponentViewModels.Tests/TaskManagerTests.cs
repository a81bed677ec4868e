/*
 * Exercises the task manager view models against the server, panes, workspace and view that
 * Component records: opening task lists with one task preselected, going to a task's definition,
 * running a task on demand, how interval rules apply on load, and saving, editing and creating
 * tasks through the configuration dialog. Each test runs after the constructor's setup. It sets
 * the answers the server or view will give, runs one command, and then asserts on what was
 * recorded. The static helpers build every task id from the same type name and version, so ids
 * built in different places compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class TaskManagerTests
    {
        /// <summary>
        /// Type name carried by every task EntityId that Task() builds; the organization and
        /// project ids below use their own entity types.
        /// </summary>
        private const string TaskType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ObjectifTaskConfiguration";
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);
        private static readonly EntityId OrganizationId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "2", 1);

        public TaskManagerTests()
        {
            // xUnit builds a new instance of the class for each test method, so this setup runs
            // again before every test.
            Component.Start();
            // Commands that change the cursor get a Recorder's object, so no real cursor service
            // is needed.
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        /// <summary>
        /// Builds a task id with the number as its string id and version 1. For example, Task(6)
        /// gives (TaskType, "6", 1) with Read access. Tests that must save pass AccessKind.Write.
        /// </summary>
        private static EntityId Task(int id, AccessKind access = AccessKind.Read) => new EntityId(TaskType, id.ToString(), 1) { ElementAccessKind = access };

        /// <summary>
        /// Defaults to EveryDay with one-minute intervals allowed, so loading keeps the interval
        /// unless a test changes these two fields, as the EveryMinute tests do.
        /// </summary>
        private static ObjectifTaskConfigurationViewData TaskData(int id, string name) =>
            new ObjectifTaskConfigurationViewData { EntityId = Task(id), Name = name, Interval = TaskInterval.EveryDay, IsOneMinuteIntervalAllowed = true };

        /// <summary>
        /// Calling Tasks() with no arguments yields an empty collection, which the empty project
        /// pane uses.
        /// </summary>
        private static ViewDataCollection<ObjectifTaskConfigurationViewData> Tasks(params ObjectifTaskConfigurationViewData[] tasks) =>
            new ViewDataCollection<ObjectifTaskConfigurationViewData>(tasks.ToList());

        private static ObjectifTaskConfigurationViewModel LoadedTask(ObjectifTaskConfigurationViewData data) =>
            Component.Loaded<ObjectifTaskConfigurationViewModel>(data);

        [Fact]
        public void ProjectSettingsMenu_OpensTheTaskListWithTheAskedTaskSelected()
        {
            // Every query gets this project pane, whatever is asked, listing tasks 5 "Export" and
            // 6 "Import"; the preselected Task(6) must match "Import".
            Component.Server.QueryAnswer = request => new ProjectTaskConfigurationsPaneData { EntityId = ProjectId, ObjectifTaskConfigurations = Tasks(TaskData(5, "Export"), TaskData(6, "Import")) };
            // A plain ViewModel initialised on the project id serves as the settings menu the
            // command runs from.
            var menu = new ViewModel();
            menu.Init(ProjectId, null);

            new ProjectSettingsMenuCommandsShowTasksCommand { PreSelectedItemId = Task(6) }.Execute(menu, null);

            // Exactly one pane must be opened in the document content host; the first argument of
            // that call is the pane model.
            var pane = Assert.IsType<ProjectTaskConfigurationsPaneModel>(Component.Panes.CallsOf("OpenInDocumentContentHost").Single()[0]);
            // Equal compares whole sequences, so a second selected task, or none, fails the test.
            Assert.Equal(new[] { "Import" }, pane.ObjectifTaskConfigurations.Where(t => t.IsSelected).Select(t => t.Name));
        }

        [Fact]
        public void Task_GotoDefinitionOpensTheTaskListOfItsOrganizationWithTheTaskSelected()
        {
            var organizationTask = TaskData(7, "Cleanup");
            // The go-to-definition command follows the task's OrganizationId, not the task's own
            // id.
            organizationTask.OrganizationId = OrganizationId;
            var task = LoadedTask(organizationTask);
            var menu = new ViewModel();
            menu.Init(OrganizationId, null);
            // The workspace's active context is the organization menu, which the command works
            // from.
            Component.Workspace.On("GetActiveContext", a => menu);
            Component.Server.QueryAnswer = request => new OrganizationTaskConfigurationsPaneData { EntityId = OrganizationId, ObjectifTaskConfigurations = Tasks(TaskData(7, "Cleanup"), TaskData(8, "Backup")) };

            Component.Command(task, typeof(ObjectifTaskConfigurationViewGotoDefinitionCommand)).Execute(task, null);

            // Only one query is made, and it is for the organization's id taken from the task
            // data.
            Assert.Equal(OrganizationId, Component.Server.Queries.Single().ViewDataId.EntityId);
            var pane = Assert.IsType<OrganizationTaskConfigurationsPaneModel>(Component.Panes.CallsOf("OpenInDocumentContentHost").Single()[0]);
            // Task 7 "Cleanup" is the one selected, because it is the task the command started
            // from; "Backup" stays unselected.
            Assert.Equal(new[] { "Cleanup" }, pane.ObjectifTaskConfigurations.Where(t => t.IsSelected).Select(t => t.Name));
        }

        [Fact]
        public void Task_RunsOnDemandOnTheServer()
        {
            var task = LoadedTask(TaskData(5, "Export"));

            Component.Command(task, typeof(ObjectifTaskConfigurationViewExecuteCommand)).Execute(task, null);

            // The only server operation called is the task manager service's on-demand run; Equal
            // on the array also rules out extra calls.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService/ExecuteTaskOnDemand" }, Component.Server.Operations);
            // The input sent is the task's own view data, identified by its id "5".
            Assert.Equal("5", ((ObjectifTaskConfigurationViewData)Component.Server.OperationInputs.Single()).EntityId.Id);
        }

        [Fact]
        public void Task_EveryMinuteWhereThatIsNotAllowedRunsJustOverAMinuteApart()
        {
            var data = TaskData(5, "Export");
            data.Interval = TaskInterval.EveryMinute;
            // An EveryMinute interval where one minute isn't allowed.
            data.IsOneMinuteIntervalAllowed = false;

            // The loaded task view model reports OneMinutePlusOneSecond instead of EveryMinute.
            Assert.Equal(TaskInterval.OneMinutePlusOneSecond, LoadedTask(data).Interval);
        }

        [Fact]
        public void Dialog_WithoutOneMinuteIntervalsOffersNoneAndMovesTheTaskToFifteenMinutes()
        {
            // The dialog is given the same disallowed EveryMinute setting, with an empty list of
            // available tasks.
            var dialog = Component.Loaded<ObjectifTaskConfigurationDialogModel>(new ObjectifTaskConfigurationDialogData
            {
                EntityId = Task(5), Name = "Export", Interval = TaskInterval.EveryMinute, IsOneMinuteIntervalAllowed = false,
                AvailableTasks = new ViewDataCollection<AvailableTaskData>()
            });

            // Unlike the task view model, the dialog moves the interval to FifteenMinutes.
            Assert.Equal(TaskInterval.FifteenMinutes, dialog.Interval);
            // AvailableTaskIntervals is cast to TaskInterval so that EveryMinute can be looked for
            // by value.
            Assert.DoesNotContain(TaskInterval.EveryMinute, dialog.AvailableTaskIntervals.Cast<TaskInterval>());
        }

        [Fact]
        public void Dialog_SaveStoresAnExistingTaskAndClosesTheView()
        {
            // Write access is given here, unlike the default Read, which leaves the edit dialog
            // read-only in the edit test below.
            var dialog = Component.Loaded<ObjectifTaskConfigurationDialogModel>(new ObjectifTaskConfigurationDialogData
            {
                EntityId = Task(5, AccessKind.Write), Name = "Export", Interval = TaskInterval.EveryDay, IsOneMinuteIntervalAllowed = true,
                AvailableTasks = new ViewDataCollection<AvailableTaskData>()
            });
            dialog.Name = "Nightly export";
            // An arbitrary object passed as the command parameter; the last assertion checks that
            // this very instance is the one closed.
            var view = new object();

            Component.Command(dialog, typeof(ObjectifTaskConfigurationDialogSaveCommand)).Execute(dialog, view);

            // Because the data already has an EntityId, saving sends it as an update carrying the
            // edited name.
            Assert.Equal("Nightly export", Assert.IsType<ObjectifTaskConfigurationDialogData>(Component.Server.Updated.Single()).Name);
            // Nothing is inserted, so the save is not treated as a new task.
            Assert.Empty(Component.Server.Inserted);
            Assert.Same(view, Component.View.Closed.Single());
        }

        [Fact]
        public void Task_EditShowsTheDialogReadOnlyWithoutWriteAccessAndKeepsACancelledEdit()
        {
            var task = LoadedTask(TaskData(5, "Export"));
            // The dialog data the edit command queries has Read access through Task(5).
            Component.Server.QueryAnswer = request => new ObjectifTaskConfigurationDialogData
            {
                EntityId = Task(5), Name = "Export", Interval = TaskInterval.EveryDay, IsOneMinuteIntervalAllowed = true,
                AvailableTasks = new ViewDataCollection<AvailableTaskData>()
            };
            // A false dialog answer stands for the user cancelling.
            Component.View.DialogAnswer = false;

            Component.Command(task, typeof(ObjectifTaskConfigurationViewEditCommand)).Execute(task, null);

            // The shown dialog is read-only because its data lacks write access.
            Assert.True(Assert.IsType<ObjectifTaskConfigurationDialogModel>(Component.View.ShownDialogs.Single()).IsReadOnly);
            // The cancelled edit sends no update.
            Assert.Empty(Component.Server.Updated);
        }

        [Fact]
        public void ProjectPane_CreateTaskShowsANewTaskDialog()
        {
            // A project pane with no tasks.
            var pane = Component.Loaded<ProjectTaskConfigurationsPaneModel>(new ProjectTaskConfigurationsPaneData { EntityId = ProjectId, ObjectifTaskConfigurations = Tasks() });
            // The command is looked up before the view model service is replaced below.
            var create = Component.Command(pane, typeof(ProjectTaskConfigurationsPaneCreateTaskCommand));
            // A RiaViewModelService over InitServer, so init requests made while creating the task
            // get InitServer's dialog data.
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(new InitServer(), false);
            ViewModelService.SetViewModelServiceInstance(service);
            // Dialogs go to Component.View, which records them in ShownDialogs.
            ViewModelService.SetViewService(Component.View);

            create.Execute(pane, null);

            var dialog = Assert.IsType<ObjectifTaskConfigurationDialogModel>(Component.View.ShownDialogs.Single());
            // InitServer never sets an EntityId, so the dialog stays unsaved.
            Assert.Null(dialog.EntityId);
            // The new dialog's parent is the pane it was created from.
            Assert.Same(pane, dialog.ParentViewModel);
        }

        [Fact]
        public void Dialog_WithoutAContextTypeTakesTheElementPickedInTheOrganizationBrowser()
        {
            var dialog = Component.Loaded<ObjectifTaskConfigurationDialogModel>(new ObjectifTaskConfigurationDialogData
            {
                EntityId = Task(5, AccessKind.Write), Name = "Export", Interval = TaskInterval.EveryDay, IsOneMinuteIntervalAllowed = true,
                AvailableTasks = new ViewDataCollection<AvailableTaskData>()
            });
            // An organization browser listing a single package with id "3".
            var browser = Component.Loaded<SelectOrganizationElementDialogModel>(new SelectOrganizationElementDialogData
            {
                EntityId = OrganizationId,
                Packages = new LazyViewDataCollection<ViewData>(new List<ViewData> { new EntityContextViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", "3", 1) } })
            });
            browser.SelectedElement = browser.Packages.Single();

            // ProcessSelection is called directly with the dialog and the browser whose element
            // was picked, without running the command.
            new ObjectifTaskConfigurationDialogSelectOrganizationContextElementCommand().ProcessSelection(dialog, browser);

            // The dialog's context element becomes the picked package, id "3".
            Assert.Equal("3", dialog.ContextElementId.Id);
        }

        /// <summary>Answers each init request with a new, unsaved task dialog under the requested owner.</summary>
        private class InitServer : Server, IRiaService
        {
            /// <summary>
            /// Returns one new dialog data per init request, in request order, copying each
            /// request's OwnerEntityId and leaving EntityId unset.
            /// </summary>
            IList<ViewData> IRiaService.InitViewDatas(SessionInfo s, ConversationData c, IEnumerable<InitRequest> r, out IList<ServerMessageInfo> m)
            {
                // The out parameter must be assigned; an empty list means no server messages.
                m = new List<ServerMessageInfo>();
                return r.Select(request => (ViewData)new ObjectifTaskConfigurationDialogData
                {
                    OwnerEntityId = request.OwnerEntityId, Interval = TaskInterval.EveryDay, IsOneMinuteIntervalAllowed = true,
                    AvailableTasks = new ViewDataCollection<AvailableTaskData>()
                }).ToList();
            }
        }
    }
}
