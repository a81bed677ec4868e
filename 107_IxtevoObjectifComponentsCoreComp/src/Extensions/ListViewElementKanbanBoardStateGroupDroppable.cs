/*
 * List view drop behaviour for dialog state groups. A dragged group may go above or below a target
 * only when the target is a dialog state group with the same parent view model, which keeps
 * reordering within one list. The before and after hooks do nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// This behavior supports only sorting of state groups within their list view.
    /// </summary>
    public class ListViewElementKanbanBoardStateGroupDroppable : IListViewDroppable, IViewModelExtension
    {
        /// <inheritdoc/>
        public Type AcceptedDragViewModelType => typeof(ElementKanbanBoardDialogStateGroupViewModel);

        /// <summary>
        /// Parents are compared by reference. The dragged item's type is not checked here;
        /// AcceptedDragViewModelType declares it.
        /// </summary>
        private bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            if (targetViewModel is not ElementKanbanBoardDialogStateGroupViewModel targetElementKanbanBoard)
            {
                return false;
            }

            return targetElementKanbanBoard.ParentViewModel == dragViewModel.ParentViewModel;
        }

        /// <inheritdoc/>
        public bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        /// <inheritdoc/>
        public bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// No work is done before or after a drop; the list view performs the reordering itself.
        /// </summary>
        public void OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }

        public void OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }
    }
}
