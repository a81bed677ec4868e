using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    /// <summary>
    /// List-view drop rule for Kanban dialog state groups. A group may go above or below a target
    /// only when the target is a dialog state group with the same parent as the dragged item. The
    /// before-drop and after-drop hooks do nothing.
    /// </summary>
    public class ListViewKanbanBoardStateGroupDroppable : IListViewDroppable
    {
        bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            if (!(targetViewModel is KanbanBoardDialogStateGroupViewModel targetStateGroup))
            {
                return false;
            }

            // Reference comparison of parents, so groups cannot be moved between different dialogs
            // or lists.
            return targetStateGroup.ParentViewModel == dragViewModel.ParentViewModel;
        }

        public bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        public bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// No preparation or follow-up work is done around the drop.
        /// </summary>
        public void OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }

        public void OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }

        public Type AcceptedDragViewModelType => typeof(KanbanBoardDialogStateGroupViewModel);
    }
}
