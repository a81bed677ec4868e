/*
 * Checks the activity browser view model against the faked client that Component.Start sets up
 * before each test. The tests cover opening the browser from a project command, refreshing it when
 * an entity it preloads is modified, building children from view data that other components add,
 * and accepting drops. Each test sets the fake server's answers and the recorded workspace or pane
 * calls, drives one command, operation or extension, and then asserts on the recorded queries and
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels.Commands;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ActivityBrowserTests
    {
        /// <summary>
        /// Fully qualified entity type names at version 1: the project is the browser's context and
        /// the activity is the entity it preloads.
        /// </summary>
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);
        private static readonly EntityId ActivityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", "5", 1);

        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs afresh before each one
        /// and recorded state from one test never reaches the next.
        /// </summary>
        public ActivityBrowserTests() => Component.Start();

        /// <summary>
        /// A project view model bound to ProjectId with no view data, used as the target of the
        /// command.
        /// </summary>
        private static ProjectViewModel Project()
        {
            var project = new ProjectViewModel();
            project.Init(ProjectId, null);
            return project;
        }

        [Fact]
        public void ProjectCommand_OpensTheBrowserOfTheActiveProjectInABrowserPane()
        {
            // Every query is answered with browser data for the project, whatever the request asks
            // for.
            Component.Server.QueryAnswer = request => new ActivityBrowserViewData { EntityId = ProjectId };
            var project = Project();
            var command = Component.Command(project, typeof(ProjectViewCommandsShowActivityBrowserCommand));

            // Before the workspace has been told how to answer IsActiveProject, the command cannot
            // execute.
            Assert.False(command.CanExecute(project));

            // The answer is true only for ProjectId, compared while ignoring its version, so the
            // command now sees this project as the active one.
            Component.Workspace.On("IsActiveProject", a => ProjectId.EqualsIgnoreVersion((EntityId)a[0]));
            command.Execute(project, null);

            // Single() fails unless exactly one browser pane was opened; the browser is that
            // call's first argument.
            var opened = Component.Panes.CallsOf("OpenBrowserPane").Single();
            var browser = Assert.IsType<ActivityBrowserViewModel>(opened[0]);
            Assert.Equal(ProjectId, browser.EntityId);
            // The browser's data was queried for the entity of the project the command ran on.
            Assert.Equal(project.ViewDataId.EntityId, Component.Server.Queries.Single().ViewDataId.EntityId);
        }

        [Fact]
        public void Browser_IsRefreshedWhenTheActivityItPreloadsChanges()
        {
            var browser = Component.Loaded<ActivityBrowserViewModel>(new ActivityBrowserViewData { EntityId = ProjectId, EntityIdToPreload = ActivityId });
            ViewModelFactory.AddViewModelInstanceToFactory(browser, false);
            // The operation reports the preloaded activity as modified at version 2, one past the
            // version the browser holds, so the same entity comes back changed.
            Component.Server.OperationModifiedEntities = new List<EntityId> { new EntityId(ActivityId.EntityTypeId, ActivityId.Id, 2) };
            // The refresh query gets browser data back that has no entity to preload.
            Component.Server.QueryAnswer = request => new ActivityBrowserViewData { EntityId = ProjectId };

            // The test asserts nothing about this operation itself; the refresh it checks follows
            // from the modified entity the server reports.
            ViewModelService.ExecuteOperation("Activities", "Touch", null, Enumerable.Empty<ViewModel>());

            // The one query made is for the browser's own view data id, so the browser reloaded
            // itself.
            Assert.Equal(browser.ViewDataId, Component.Server.Queries.Single().ViewDataId);
            // After the reload the browser no longer preloads the activity, in line with the
            // server's answer, which had none.
            Assert.Null(browser.EntityIdToPreload);
        }

        [Fact]
        public void Browser_ShowsTheChildrenOtherComponentsAddToIt()
        {
            // View data for a glossary entry, an element of another component, placed among the
            // browser's additional children.
            var entry = new GlossaryEntryViewData { EntityId = new EntityId("GlossaryEntry", "9", 1), Name = "Term" };
            var browser = Component.Loaded<ActivityBrowserViewModel>(new ActivityBrowserViewData
            {
                EntityId = ProjectId,
                AdditionalChildren = new ViewDataCollection<ViewData>(new List<ViewData> { entry })
            });

            // The additional child becomes the browser's only sub element, built as the view model
            // for its view data type.
            var child = Assert.IsType<GlossaryEntryViewModel>(browser.SubElements.Cast<object>().Single());
            Assert.Equal("Term", child.Name);
            // The child is parented to the browser itself, not left without a parent.
            Assert.Same(browser, child.ParentViewModel);
        }

        [Fact]
        public void Browser_AcceptsOnlyActivitiesDroppedOnIt()
        {
            var browser = Component.Loaded<ActivityBrowserViewModel>(new ActivityBrowserViewData { EntityId = ProjectId });
            // Both candidates are glossary entry view models and differ only in entity type, so
            // the drop check rests on the dragged entity's type, not on its view model class.
            var activity = new GlossaryEntryViewModel();
            activity.Init(ActivityId, null);
            var other = new GlossaryEntryViewModel();
            other.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Requirement", "6", 1), null);
            var extension = new ActivityBrowserDroppableExtension();

            // An activity-typed entity may be copied onto the browser; a requirement-typed one may
            // not.
            Assert.True(extension.IsDroppableOn(activity, browser, DragDropType.Copy));
            Assert.False(extension.IsDroppableOn(other, browser, DragDropType.Copy));
        }
    }
}
