/*
 * Lets a dashboard group be dragged only while its parent dashboard window is in edit mode, and
 * lets it be dropped on any group.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardGroupDroppable : ViewModelDroppable<DashBoardGroupViewModel, DashBoardGroupViewModel>
    {
        #region Public Overriden Methods

        /// <summary>
        /// The target is already typed as a group, so no further check is made.
        /// </summary>
        public override bool IsDroppableOn(DashBoardGroupViewModel dragViewModel, DashBoardGroupViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }

        public override bool IsDraggable(DashBoardGroupViewModel dragViewModel, DragDropType dropType)
        {
            // A group whose parent is not a DashBoardWindowModel is never draggable; otherwise it
            // follows IsEditModeActivated.
            if (dragViewModel.ParentViewModel as DashBoardWindowModel == null)
                return false;
            return (dragViewModel.ParentViewModel as DashBoardWindowModel).IsEditModeActivated;
        }
        #endregion Public Overriden Methods
    }
}
