/*
 * Declares the drag rules for dialog states: a state can be dropped above or below another state,
 * never onto one, and never as a copy.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class StateMachineDialogStateDroppable : ViewModelDroppable<ProcessStateMachineDialogStateViewModel, ViewModel>
    {
        /// <summary>
        /// Only the target's type matters; the dragged state and the drop type are not consulted.
        /// </summary>
        public override bool IsDroppableAbove(
            ProcessStateMachineDialogStateViewModel dragViewModel,
            ViewModel targetViewModel,
            DragDropType dropType)
        {
            return targetViewModel is ProcessStateMachineDialogStateViewModel;
        }

        public override bool IsDroppableBelow(
            ProcessStateMachineDialogStateViewModel dragViewModel,
            ViewModel targetViewModel,
            DragDropType dropType)
        {
            return targetViewModel is ProcessStateMachineDialogStateViewModel;
        }

        /// <summary>
        /// Copy drops are disabled, so a drag only moves states.
        /// </summary>
        public override bool IsCopyAllowed {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for every target, which limits drops to insertion between states.
        /// </summary>
        public override bool IsDroppableOn(
            ProcessStateMachineDialogStateViewModel dragViewModel,
            ViewModel targetViewModel,
            DragDropType dropType)
        {
            return false;
        }
    }
}
