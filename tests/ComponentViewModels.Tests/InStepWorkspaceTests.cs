using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class InStepWorkspaceTests
    {
        public InStepWorkspaceTests() => Component.Start();

        [Fact]
        public void NavigationBarDialog_MovesAnEntryBelowItsNextSiblingAndNotPastTheLast()
        {
            var dialog = Component.Loaded<NavigationBarDialogModel>(new NavigationBarDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "3", 1),
                IsAdmin = true,
                PublicViewGroups = new ViewDataCollection<ViewData>(),
                PrivateViewGroups = new ViewDataCollection<ViewData>(),
            });
            var group = dialog.CreateItemInPublicViewGroups();
            var first = group.CreateItemInChildViewGroupReferenceItems();
            first.Position = 0;
            var second = group.CreateItemInChildViewGroupReferenceItems();
            second.Position = 5;
            first.IsSelected = true;
            var moveDown = new NavigationBarDialogMoveItemDownCommand();

            Assert.True(moveDown.CanExecute(dialog));
            moveDown.Execute(dialog, null);

            Assert.Equal(5, first.Position);
            Assert.Equal(0, second.Position);
            Assert.False(moveDown.CanExecute(dialog));
        }
    }
}
