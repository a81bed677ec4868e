using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    public class PackageNodeDragDropStateMachine : DragDropStateMachine
    {
        /// <summary>
        /// Only SystemClassViewModel instances, matched by full type name, can be dragged or
        /// dropped here.
        /// </summary>
        public override bool IsDraggable(ViewModel dragViewModel)
        {
            return dragViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel";
        }

        /// <summary>
        /// A dragged node is droppable to any other drawing surface independent of it's semantic location
        /// </summary>
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys modifierKeys)
        {
            // The target and modifier keys are ignored, so any surface accepts the drop.
            return dragViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel";
        }
    }
}
