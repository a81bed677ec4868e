using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// Dragged tree items let go where the tree shows no item.
    /// </summary>
    public class TreeViewDragDropStateMachineTests
    {
        [Fact]
        public void ADropOnEmptyTreeSpaceDoesNothing()
        {
            var drop = new TreeViewDragDropStateMachine.TreeViewDropEventParams { DragViewModels = new ViewModel[0], TargetViewModel = null };

            Assert.Equal(HandlerResponse.Cancel, new TreeViewDragDropStateMachine().Drop(drop));
        }
    }
}
