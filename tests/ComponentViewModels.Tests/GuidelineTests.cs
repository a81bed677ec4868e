/*
 * Tests the guideline pane, the guideline dialog and the commands that open them, using the shared
 * Component helper. Each test builds view data by hand and loads it into a view model. It then
 * looks up a command with Component.Command, executes it with the view model as context, and
 * checks either the view model's state or what Component.Server and Component.View recorded. The
 * Pane and Dialog helpers number chapters from 1 in list order, so an expected position is always
 * the chapter's index plus one.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class GuidelineTests
    {
        /// <summary>
        /// The one owner id shared by every pane and dialog here; the IsActiveProject handler below
        /// matches against it.
        /// </summary>
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);

        /// <summary>
        /// xUnit creates a new instance for each test, so Component.Start runs before every test.
        /// The assertions on recorded operations, updates and closed views count only what that
        /// test caused.
        /// </summary>
        public GuidelineTests() => Component.Start();

        /// <summary>
        /// The chapter number becomes the entity key string, so Chapter(2) has key "2" and version
        /// 1.
        /// </summary>
        private static EntityId Chapter(int id) => new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.GuidelineChapter", id.ToString(), 1);

        /// <summary>
        /// Pane(2) yields chapters at positions 1 and 2 headed "Chapter 1" and "Chapter 2".
        /// Enumerable.Range(1, 0) is empty, so Pane(0) would load a pane with no chapters.
        /// </summary>
        private static GuidelinePaneModel Pane(int chapters) => Component.Loaded<GuidelinePaneModel>(new GuidelinePaneData
        {
            EntityId = ProjectId,
            Chapters = new ViewDataCollection<GuidelinePaneChapterViewData>(Enumerable.Range(1, chapters)
                .Select(i => new GuidelinePaneChapterViewData { EntityId = Chapter(i), Position = i, Headline = "Chapter " + i }).ToList())
        });

        /// <summary>
        /// The indexed Select gives Dialog("Intro", "Rules") the ids Chapter(1) and Chapter(2) at
        /// positions 1 and 2. The fixed name "Guideline" is what the save test expects back.
        /// </summary>
        private static GuidelineDialogModel Dialog(params string[] headlines) => Component.Loaded<GuidelineDialogModel>(new GuidelineDialogData
        {
            EntityId = ProjectId,
            Name = "Guideline",
            Chapters = new ViewDataCollection<GuidelineChapterViewData>(headlines
                .Select((h, i) => new GuidelineChapterViewData { EntityId = Chapter(i + 1), Position = i + 1, Headline = h }).ToList())
        });

        [Fact]
        public void PaneChapter_StepsToTheNextAndBackToThePreviousChapter()
        {
            var pane = Pane(2);
            var first = pane.Chapters[0];
            var second = pane.Chapters[1];
            // Loading alone selects the first chapter; no command has run yet.
            Assert.True(first.IsSelected);

            var next = Component.Command(first, typeof(GuidelinePaneChapterViewGoToNextChapterCommand));
            next.Execute(first, null);

            Assert.True(second.IsSelected);
            Assert.False(first.IsSelected);
            Assert.Equal(2, pane.SelectedChapterPosition);
            // The same command instance is asked again with the last chapter as context, which
            // must refuse because there is no chapter after it.
            Assert.False(next.CanExecute(second));

            // The previous-chapter command is looked up on the second chapter, because that is the
            // one selected now.
            Component.Command(second, typeof(GuidelinePaneChapterViewGoToPreviousChapterCommand)).Execute(second, null);

            Assert.True(first.IsSelected);
            Assert.Equal(1, pane.SelectedChapterPosition);
        }

        [Fact]
        public void Pane_ShowsThePositionOfTheChapterItSelectsOnLoad()
        {
            // Positions start at 2 here, so selecting by index and reporting by Position give
            // different numbers.
            var pane = Component.Loaded<GuidelinePaneModel>(new GuidelinePaneData
            {
                EntityId = ProjectId,
                Chapters = new ViewDataCollection<GuidelinePaneChapterViewData>(new[] { 2, 3 }
                    .Select(i => new GuidelinePaneChapterViewData { EntityId = Chapter(i), Position = i, Headline = "Chapter " + i }).ToList())
            });

            Assert.True(pane.Chapters[0].IsSelected);
            // The selected chapter is at index 0 but reports 2, which shows that
            // SelectedChapterPosition comes from the chapter's Position and not from its index.
            Assert.Equal(2, pane.SelectedChapterPosition);
        }

        [Fact]
        public void Pane_OverviewLeavesNoChapterSelected()
        {
            var pane = Pane(2);

            // The overview command is looked up on the pane itself, not on a chapter.
            Component.Command(pane, typeof(GuidelinePaneShowOverviewCommand)).Execute(pane, null);

            // 0 is the value the pane reports when no chapter is selected.
            Assert.Equal(0, pane.SelectedChapterPosition);
            Assert.DoesNotContain(pane.Chapters, c => c.IsSelected);
        }

        [Fact]
        public void ProjectCommand_OpensTheGuidelineOfTheActiveProjectInTheNavigationPane()
        {
            var project = new ProjectViewModel();
            // The project is initialised directly with ProjectId and a null second argument rather
            // than through Component.Loaded.
            project.Init(ProjectId, null);
            // The workspace answers IsActiveProject as true only for ProjectId, compared with
            // EqualsIgnoreVersion so that a different version still matches.
            Component.Workspace.On("IsActiveProject", a => ProjectId.EqualsIgnoreVersion((EntityId)a[0]));
            // Only GetGuidelinePane gets data back; any other operation is answered with null.
            Component.Server.OperationAnswer = operation => operation == "GetGuidelinePane" ? new GuidelinePaneData { EntityId = ProjectId } : null;

            Component.Command(project, typeof(ProjectViewCommandsShowGuidelinePaneCommand)).Execute(project, null);

            // Operations are recorded as "service id/operation id", so this requires exactly one
            // call, to the guideline service.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices.GuidelineService/GetGuidelinePane" }, Component.Server.Operations);
            // CallsOf gives the argument arrays of each call. Single requires that the navigation
            // pane was opened once, and [0] is the view model that was passed.
            Assert.IsType<GuidelinePaneModel>(Component.Panes.CallsOf("OpenNavigationPane").Single()[0]);
        }

        [Fact]
        public void OrganizationMenu_OpensTheGuidelineDialogReadOnlyWithoutWriteAccess()
        {
            var shown = new List<ViewModel>();
            // The callback view records each dialog in shown and confirms it with Yes straight
            // away.
            ViewModelService.SetViewService(new CallbackView(shown));
            var menu = new ViewModel();
            // The organization is only readable, so the menu context has no write access.
            menu.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "2", 1) { ElementAccessKind = AccessKind.Read }, null);
            // The dialog data also comes back with Read access, and the test expects the loaded
            // dialog to be read-only.
            Component.Server.OperationAnswer = operation => operation == "GetOrCreateGuidelineDialog"
                ? new GuidelineDialogData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Guideline", "3", 1) { ElementAccessKind = AccessKind.Read } }
                : null;
            // The command is created directly and called through IViewModelCommand instead of
            // being looked up with Component.Command.
            IViewModelCommand command = new OrganizationMenuCommandsEditGuidelineCommand();

            command.Execute(menu, null);

            var dialog = Assert.IsType<GuidelineDialogModel>(shown.Single());
            Assert.True(dialog.IsReadOnly);
        }

        [Fact]
        public void Dialog_NewChapterComesLastAndIsSelectedOnlyOnceWhileEmpty()
        {
            var dialog = Dialog("Intro");
            var create = Component.Command(dialog, typeof(GuidelineDialogCreateChapterCommand));

            // The second call adds no chapter: 1 loaded chapter plus 1 new one gives the count of
            // 2 asserted below.
            create.Execute(dialog, null);
            create.Execute(dialog, null);

            Assert.Equal(2, dialog.Chapters.Count);
            Assert.Same(dialog.Chapters.Last(), dialog.SelectedChapter);
            Assert.Equal(2, dialog.SelectedChapter.Position);
        }

        [Fact]
        public void Chapter_MovedUpTradesPlaceWithTheOneBefore()
        {
            var dialog = Dialog("Intro", "Rules");
            var rules = dialog.Chapters[1];

            // Moving "Rules" up swaps it with "Intro", and positions are then 1 and 2 in the new
            // order.
            Component.Command(rules, typeof(GuidelineChapterViewMoveUpCommand)).Execute(rules, null);

            Assert.Equal(new[] { "Rules", "Intro" }, dialog.Chapters.Select(c => c.Headline));
            Assert.Equal(new long[] { 1, 2 }, dialog.Chapters.Select(c => c.Position));
        }

        [Fact]
        public void Chapter_DeletedAfterConfirmationLeavesTheOthersNumberedWithoutGap()
        {
            var dialog = Dialog("Intro", "Rules", "Tools");
            var rules = dialog.Chapters[1];

            // Deleting the middle of three chapters leaves positions 1 and 2, with no gap at 2.
            // Server.Deleted stays empty, so this command sends no delete to the server.
            Component.Command(rules, typeof(GuidelineChapterViewDeleteChapterCommand)).Execute(rules, null);

            Assert.Equal(new[] { "Intro", "Tools" }, dialog.Chapters.Select(c => c.Headline));
            Assert.Equal(new long[] { 1, 2 }, dialog.Chapters.Select(c => c.Position));
            Assert.Empty(Component.Server.Deleted);
        }

        [Fact]
        public void Chapter_OpensOneEmptyFurtherLinkAtATimeAndALinkCanBeRemoved()
        {
            var chapter = Dialog("Intro").Chapters.Single();
            var create = Component.Command(chapter, typeof(GuidelineChapterViewCreateGuidelineLinkCommand));

            create.Execute(chapter, null);
            // The second call adds nothing while the first link is still empty, and neither call
            // sends a query.
            create.Execute(chapter, null);

            var link = chapter.FurtherLinks.Single();
            Assert.Empty(Component.Server.Queries);

            Component.Command(link, typeof(GuidelineLinkViewDeleteGuidelineLinkCommand)).Execute(link, null);

            Assert.Empty(chapter.FurtherLinks);
        }

        [Fact]
        public void Dialog_SaveSendsTheValidChaptersAndClosesTheView()
        {
            var dialog = Dialog("Intro");
            // This adds an empty second chapter, which the save must leave out.
            Component.Command(dialog, typeof(GuidelineDialogCreateChapterCommand)).Execute(dialog, null);
            var view = new object();

            // The object passed as the command parameter is the view that the save closes.
            Component.Command(dialog, typeof(GuidelineDialogSaveCommand)).Execute(dialog, view);

            // Only "Intro" is sent; the empty chapter created above is dropped from the saved
            // data.
            var saved = Assert.IsType<GuidelineDialogData>(Component.Server.Updated.Single());
            Assert.Equal("Guideline", saved.Name);
            Assert.Equal(new[] { "Intro" }, saved.Chapters.Items.Select(c => c.Headline));
            Assert.Same(view, Component.View.Closed.Single());
        }

        /// <summary>Shows each dialog and reports it closed at once.</summary>
        private class CallbackView : View, IViewService
        {
            /// <summary>
            /// The list belongs to the test, which reads it after the command has run.
            /// </summary>
            private readonly List<ViewModel> _shown;
            public CallbackView(List<ViewModel> shown) => _shown = shown;

            /// <summary>
            /// The callback is called before ShowDialog returns, so the command's result handling
            /// runs synchronously with DialogResult.Yes.
            /// </summary>
            void IViewService.ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result)
            {
                _shown.Add(viewModel);
                result(DialogResult.Yes);
            }
        }
    }
}
