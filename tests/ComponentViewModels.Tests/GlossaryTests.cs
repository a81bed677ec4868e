/*
 * Exercises the glossary window view model: opening it from a project, moving between entries with
 * a back and forward history, creating and editing entries, cancelling, deleting, and showing an
 * entry from another view. Windows are built from view data by Data and loaded through the
 * factory. The fake server answers every read by turning the requested id into a "Term n" name, so
 * the names asserted follow from the ids. Selection goes through the registered state machine
 * handler just as the view reports it. Dialog and server answers are scripted per test on
 * Component.View and Component.Server.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Handlers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class GlossaryTests
    {
        private const string EntryType = "Ixtevo.Objectif.Components.EntityComponent.Entities.GlossaryEntry";
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);
        private static readonly EntityId GlossaryId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary", "3", 1);

        public GlossaryTests()
        {
            Component.Start();
            // Start leaves the cursor service unset, so a recorder is installed here for it.
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            // Each description is read from the server under the id asked for, named after it.
            Component.Server.QueryAnswer = request => request.ViewDataId.ViewDataTypeId == typeof(GlossaryEntryDescriptionViewData).FullName
                ? new GlossaryEntryDescriptionViewData { EntityId = request.ViewDataId.EntityId, Name = "Term " + request.ViewDataId.EntityId.Id }
                : (ViewData)new GlossaryEntryViewData { EntityId = request.ViewDataId.EntityId, Name = "Term " + request.ViewDataId.EntityId.Id };
        }

        /// <summary>
        /// Builds an entry id from a number with AccessKind.All. Both the window's entries and the
        /// server's scripted answers use this helper, so their ids match.
        /// </summary>
        private static EntityId Entry(int id) => new EntityId(EntryType, id.ToString(), 1) { ElementAccessKind = AccessKind.All };

        /// <summary>
        /// A glossary of project 1 whose entries are named "Term n". QueryAnswer gives the same
        /// names for the same ids, so re-reading an entry leaves its name unchanged.
        /// </summary>
        private static GlossaryWindowData Data(params int[] entries) => new GlossaryWindowData
        {
            EntityId = GlossaryId,
            OwnerEntityId = ProjectId,
            Name = "Glossary",
            GlossaryEntries = new ViewDataCollection<GlossaryEntryViewData>(entries.Select(id => new GlossaryEntryViewData { EntityId = Entry(id), Name = "Term " + id }).ToList())
        };

        private static GlossaryWindowModel Window(params int[] entries) => Component.Loaded<GlossaryWindowModel>(Data(entries));

        /// <summary>
        /// Matches on the id string. Single fails the test if the entry is missing or listed twice.
        /// </summary>
        private static GlossaryEntryViewModel EntryIn(GlossaryWindowModel window, int id) => window.GlossaryEntries.Single(e => e.EntityId.Id == id.ToString());

        /// <summary>The user picks an entry in the list, as the view reports it to the registered handler.</summary>
        private static void Select(GlossaryWindowModel window, int id)
        {
            // The handler is taken from all registered view model handlers, and Single requires
            // exactly one of this type.
            var machine = HandlerService.GetViewModelHandlers().OfType<GlossaryEntryViewShowDescriptionStateMachine>().Single();
            machine.SelectionChanged(new SelectStateMachine.SelectionChangedEventParams { ViewModel = EntryIn(window, id), ContainerViewModel = window });
        }

        [Fact]
        public void Project_OpensItsGlossaryInADocumentTab()
        {
            var project = new ProjectViewModel();
            project.Init(ProjectId, null);
            // GetOrCreateGlossary answers with a glossary holding entries 1 and 2, so the opened
            // window should list "Term 1" and "Term 2" in that order.
            Component.Server.OperationAnswer = operation => operation == "GetOrCreateGlossary" ? Data(1, 2) : null;

            Component.Command(project, typeof(ProjectViewCommandsShowGlossaryCommand)).Execute(project, null);

            Assert.Equal(new[] { "Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices.GlossaryService/GetOrCreateGlossary" }, Component.Server.Operations);
            // The window is the first argument of the only OpenInDocumentContentHost call.
            var window = Assert.IsType<GlossaryWindowModel>(Component.Panes.CallsOf("OpenInDocumentContentHost").Single()[0]);
            Assert.Equal(new[] { "Term 1", "Term 2" }, window.GlossaryEntries.Select(e => e.Name));
        }

        [Fact]
        public void SelectingAnEntry_ShowsItsDescriptionAndLetsTheUserGoBackAndForth()
        {
            var window = Window(1, 2);
            // Selecting 1 and then 2 leaves 2 shown, with 1 behind it in the history.
            Select(window, 1);
            Select(window, 2);
            Assert.Equal("2", window.SelectedGlossaryEntryDescription.EntityId.Id);
            Assert.Same(window, window.SelectedGlossaryEntryDescription.ParentViewModel);

            var back = Component.Command(window, typeof(GlossaryWindowNavigateBackwardCommand));
            var forward = Component.Command(window, typeof(GlossaryWindowNavigateForwardCommand));
            // Nothing comes after 2 yet, so forward is off before going back.
            Assert.False(forward.CanExecute(window));
            // Going back shows 1 and also moves the list selection to it. Since 1 is the first
            // entry in the history, back is then off.
            back.Execute(window, null);
            Assert.Equal("1", window.SelectedGlossaryEntryDescription.EntityId.Id);
            Assert.Same(EntryIn(window, 1), window.GlossaryEntryListBoxSelectedItem);
            Assert.False(back.CanExecute(window));

            forward.Execute(window, null);
            Assert.Equal("2", window.SelectedGlossaryEntryDescription.EntityId.Id);
        }

        [Fact]
        public void MouseBackButton_GoesBackToThePreviousEntry()
        {
            var window = Window(1, 2);
            Select(window, 1);
            Select(window, 2);
            var machine = HandlerService.GetViewModelHandlers().OfType<GlossaryWindowNavigateStateMachine>().Single();

            // XButton1 on the window does what the back command does, taking the window from 2
            // back to 1.
            machine.PreviewMouseDown(new MouseStateMachine.PreviewMouseDownEventParams { ViewModel = window, MouseButton = SemanticMouseButton.XButton1 });

            Assert.Equal("1", window.SelectedGlossaryEntryDescription.EntityId.Id);
        }

        [Fact]
        public void SwitchingAwayFromUnsavedEdits_AsksAndCancelStays()
        {
            var window = Window(1, 2);
            Select(window, 1);
            window.SelectedGlossaryEntryDescription.GlossaryEntryDescription = "edited";
            // The shown description is edited and flagged as needing confirmation, so switching to
            // another entry has to ask first.
            window.NeedToConfirmCancelEditing = true;

            // With Cancel, the switch to 2 is dropped and 1 stays shown. Updated.Single further
            // down also shows that Cancel sent no update.
            Component.View.ConfirmOrCancelAnswer = DialogResult.Cancel;
            Select(window, 2);
            Assert.Equal("1", window.SelectedGlossaryEntryDescription.EntityId.Id);

            // With Yes, the edited description is saved before 2 is shown.
            Component.View.ConfirmOrCancelAnswer = DialogResult.Yes;
            Select(window, 2);
            Assert.Equal("edited", ((GlossaryEntryDescriptionViewData)Component.Server.Updated.Single()).GlossaryEntryDescription);
            Assert.Equal("2", window.SelectedGlossaryEntryDescription.EntityId.Id);
        }

        [Fact]
        public void NewEntry_IsSavedIntoTheListAndSelected()
        {
            var window = Window(1);
            // The draft comes from an init request whose answer carries only the owner glossary,
            // so the draft name checked next does not come from this answer.
            Component.Server.InitAnswer = request => new GlossaryEntryDescriptionViewData { OwnerEntityId = GlossaryId };
            var create = Component.Command(window, typeof(GlossaryWindowInitGlossaryEntryCommand));

            create.Execute(window, null);
            var draft = window.SelectedGlossaryEntryDescription;
            Assert.Equal("@GlossaryView_GlossaryEntry_DefaultName@", draft.Name);
            Assert.True(window.RichTextEditorIsInEditMode);
            // While a draft is being edited, creating another one is off.
            Assert.False(create.CanExecute(window));

            draft.Name = "Torque";
            // The server answers the insert with a list entry of id 5 named after the inserted
            // draft. The window then adds that entry to its list and selects it.
            Component.Server.InsertAnswer = request => new GlossaryEntryViewData { EntityId = Entry(5), Name = ((GlossaryEntryDescriptionViewData)request.ViewDataToInsert).Name };
            Component.Command(draft, typeof(GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand)).Execute(draft, null);

            Assert.Equal("Torque", ((GlossaryEntryDescriptionViewData)Component.Server.Inserted.Single()).Name);
            Assert.Equal("Torque", window.GlossaryEntryListBoxSelectedItem.Name);
            Assert.Contains(window.GlossaryEntryListBoxSelectedItem, window.GlossaryEntries);
            // Once saved, leaving the entry no longer needs confirmation.
            Assert.False(window.NeedToConfirmCancelEditing);
        }

        [Fact]
        public void EditedEntry_IsSavedAndItsListRowFollows()
        {
            var window = Window(1);
            var entry = EntryIn(window, 1);
            // The edit command shows the entry's description in edit mode and selects the entry's
            // row in the list.
            Component.Command(entry, typeof(GlossaryEntryViewEditGlossaryEntryCommand)).Execute(entry, null);
            var description = window.SelectedGlossaryEntryDescription;
            Assert.True(window.RichTextEditorIsInEditMode);
            Assert.Same(entry, window.GlossaryEntryListBoxSelectedItem);

            description.Name = "Torque";
            // The save re-reads both the list row and the description, and both answers carry the
            // new name. So the row shows "Torque" because of the server's answer.
            Component.Server.QueryAnswer = request => request.ViewDataId.ViewDataTypeId == typeof(GlossaryEntryViewData).FullName
                ? new GlossaryEntryViewData { EntityId = Entry(1), Name = "Torque" }
                : (ViewData)new GlossaryEntryDescriptionViewData { EntityId = Entry(1), Name = "Torque" };
            Component.Command(description, typeof(GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand)).Execute(description, null);

            Assert.Equal("Torque", ((GlossaryEntryDescriptionViewData)Component.Server.Updated.Single()).Name);
            Assert.Equal("Torque", entry.Name);
            // Editing an existing entry saves through an update and never an insert.
            Assert.Empty(Component.Server.Inserted);
        }

        [Fact]
        public void CancelEdit_DropsTheEditsAndLeavesEditMode()
        {
            var window = Window(1);
            var entry = EntryIn(window, 1);
            Component.Command(entry, typeof(GlossaryEntryViewEditGlossaryEntryCommand)).Execute(entry, null);
            var description = window.SelectedGlossaryEntryDescription;
            description.Name = "typed";
            window.NeedToConfirmCancelEditing = true;

            // No drops the edits: the name goes back to the stored "Term 1" and no update is sent.
            Component.View.ConfirmOrCancelAnswer = DialogResult.No;
            Component.Command(description, typeof(GlossaryEntryDescriptionViewCancelEditCommand)).Execute(description, null);

            Assert.Equal("Term 1", description.Name);
            Assert.False(window.RichTextEditorIsInEditMode);
            Assert.Empty(Component.Server.Updated);
        }

        [Fact]
        public void CancelEdit_AfterTheEditedEntryWasDeleted_LeavesEditMode()
        {
            var window = Window(1);
            var entry = EntryIn(window, 1);
            Component.Command(entry, typeof(GlossaryEntryViewEditGlossaryEntryCommand)).Execute(entry, null);
            var description = window.SelectedGlossaryEntryDescription;
            // The shown entry is deleted while in edit mode, which clears the shown description.
            // The old description is kept to cancel on next.
            Component.Command(entry, typeof(GlossaryEntryViewDeleteGlossaryEntryCommand)).Execute(entry, null);
            Assert.Null(window.SelectedGlossaryEntryDescription);

            // Cancelling on a description whose entry is gone must still leave edit mode, and must
            // not bring a description back.
            Component.Command(description, typeof(GlossaryEntryDescriptionViewCancelEditCommand)).Execute(description, null);

            Assert.False(window.RichTextEditorIsInEditMode);
            Assert.Null(window.SelectedGlossaryEntryDescription);
        }

        [Fact]
        public void DeletingTheShownEntry_ShowsThePreviousOneAndDropsItFromTheHistory()
        {
            var window = Window(1, 2);
            Select(window, 1);
            Select(window, 2);
            var second = EntryIn(window, 2);

            Component.Command(second, typeof(GlossaryEntryViewDeleteGlossaryEntryCommand)).Execute(second, null);

            // The delete sends the entry's own view data id, once.
            Assert.Equal(second.ViewDataId, Component.Server.Deleted.Single());
            // With 2 gone, 1 is shown. Forward stays off because 2 has also been removed from the
            // history.
            Assert.Equal("1", window.SelectedGlossaryEntryDescription.EntityId.Id);
            Assert.False(Component.Command(window, typeof(GlossaryWindowNavigateForwardCommand)).CanExecute(window));
            Assert.False(window.IsDeleting);
        }

        [Fact]
        public void GlossaryEntryAnywhere_ShowsItInTheOpenGlossary()
        {
            var window = Window(1, 2);
            // GetActiveProject answers with project 1, which owns the window's glossary.
            Component.Workspace.On("GetActiveProject", a => { var p = new ProjectViewModel(); p.Init(ProjectId, null); return p; });
            // GetPaneViewModels applies the filter it receives as its first argument to the open
            // window alone, so the command can only find this window.
            Component.Panes.On("GetPaneViewModels", a => new ViewModel[] { window }.Where((System.Func<ViewModel, bool>)a[0]).ToList());
            // This description is initialized on its own, outside the window, for entry 2.
            var elsewhere = new GlossaryEntryDescriptionViewModel();
            elsewhere.Init(Entry(2), null);

            // As the default command of a glossary entry shown by any other view.
            var show = CommandService.GetGenericViewModelCommands(elsewhere, true).Single(c => c is GlossaryEntryCommandsShowEntryCommand);
            show.Execute(elsewhere, null);

            Assert.Equal("2", window.SelectedGlossaryEntryDescription.EntityId.Id);
            // The window that was already open is shown again in a document host, not a new one.
            Assert.Same(window, Component.Panes.CallsOf("OpenInDocumentContentHost").Single()[0]);
        }
    }
}
