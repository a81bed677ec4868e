/*
 * Tests navigation-bar and view-group view models: moving an entry down among its siblings, where
 * a nested view group may be dropped, which operation a pattern view group sends when references
 * are added, and the rights that adding a pattern to a view group needs. The Component is started
 * afresh before each test. Each test then loads its view models from view data and checks the
 * commands' CanExecute results, the moved positions, or the operations recorded on
 * Component.Server.
 */
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace ComponentViewModels.Tests
{
    public class InStepWorkspaceTests
    {
        public InStepWorkspaceTests() => Component.Start();

        [Fact]
        public void NavigationBarDialog_MovesAnEntryBelowItsNextSiblingAndNotPastTheLast()
        {
            // The dialog starts with empty public and private group collections, so the group
            // created below is the only one. IsAdmin is set to true.
            var dialog = Component.Loaded<NavigationBarDialogModel>(new NavigationBarDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "3", 1),
                IsAdmin = true,
                PublicViewGroups = new ViewDataCollection<ViewData>(),
                PrivateViewGroups = new ViewDataCollection<ViewData>(),
            });
            var group = dialog.CreateItemInPublicViewGroups();
            var first = group.CreateItemInChildViewGroupReferenceItems();
            // The positions are 0 and 5 and are not consecutive. Moving an entry swaps the two
            // entries' positions instead of counting up by one.
            first.Position = 0;
            var second = group.CreateItemInChildViewGroupReferenceItems();
            second.Position = 5;
            // Selection picks the entry that the move command acts on.
            first.IsSelected = true;
            var moveDown = new NavigationBarDialogMoveItemDownCommand();

            // The selected entry has a sibling with a higher position below it, so it can move.
            Assert.True(moveDown.CanExecute(dialog));
            moveDown.Execute(dialog, null);

            // The swap gives the first entry 5 and the second entry 0.
            Assert.Equal(5, first.Position);
            Assert.Equal(0, second.Position);
            // The first entry is now the last one, so a second move down is refused.
            Assert.False(moveDown.CanExecute(dialog));
        }

        [Fact]
        public void NavigationBar_NestedGroupMovesNextToItsSiblingButNotNextToItsOwnItem()
        {
            const string Entities = "Ixtevo.Objectif.Components.EntityComponent.Entities.";
            // This link item, "3", belongs to the nested group, not to the outer one.
            var link = new ViewDataCollection<ViewGroupLinkItemViewData>(new List<ViewGroupLinkItemViewData> { new ViewGroupLinkItemViewData { EntityId = new EntityId(Entities + "ViewGroupLinkItem", "3", 1) } });
            var nestedData = new ViewGroupViewData { EntityId = new EntityId(Entities + "ViewGroup", "2", 1), ChildViewGroupLinkItems = link };
            // The outer group "1" has its own link item "4" and holds the nested group "2" as a
            // lazily loaded child.
            var group = Component.Loaded<ViewGroupViewModel>(new ViewGroupViewData
            {
                EntityId = new EntityId(Entities + "ViewGroup", "1", 1),
                ChildViewGroupLinkItems = new ViewDataCollection<ViewGroupLinkItemViewData>(new List<ViewGroupLinkItemViewData> { new ViewGroupLinkItemViewData { EntityId = new EntityId(Entities + "ViewGroupLinkItem", "4", 1) } }),
                ChildViewGroups = new LazyViewDataCollection<ViewGroupViewData>(new List<ViewGroupViewData> { nestedData }),
            });
            var nested = group.ChildViewGroups.Single();
            var droppable = new ViewGroupItemDroppableExtension();

            // A nested group may go below a link item of its sibling level, here the outer group's
            // item "4".
            Assert.True(droppable.IsDroppableBelow(nested, group.ChildViewGroupLinkItems.Single(), DragDropType.Move));
            // The nested group may not go below its own item "3".
            Assert.False(droppable.IsDroppableBelow(nested, nested.ChildViewGroupLinkItems.Single(), DragDropType.Move));
        }

        [Fact]
        public void PatternViewGroup_AddingReferencesOutsideAPatternQueriesTheBrowser()
        {
            // The view data sets only an EntityId, so nothing places the group inside a pattern.
            var group = Component.Loaded<PatternViewGroupViewModel>(new PatternViewGroupViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup", "5", 1) });

            new PatternViewGroupViewAddViewGroupReferenceItemCommand().Execute(group, null);

            // Assert.Single fails unless exactly one operation was recorded and returns it.
            // StartsWith lets any operation name that begins with the browser service's Query
            // prefix pass.
            Assert.StartsWith("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService/Query", Assert.Single(Component.Server.Operations));
        }

        [Fact]
        public void NavigationBarDialogViewGroup_AddingAPatternNeedsCreateRights()
        {
            // The view group has Read and List but no Create right.
            var readOnlyGroup = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup", "5", 1) { ElementAccessKind = AccessKind.Read | AccessKind.List };

            // Adding a pattern is refused with only this access.
            Assert.False(readOnlyGroup.HasContextRequiredAccessKindToExecuteCommand(new NavigationBarDialogViewGroupViewCommandsAddPatternToViewGroupCommand()));
        }
    }
}
