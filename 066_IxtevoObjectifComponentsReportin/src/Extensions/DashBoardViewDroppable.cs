/*
 * Decides when a dashboard view item can be dragged and where it can land: onto any IDashboardItem
 * or DashBoardGroupViewModel, and only while its parent dashboard window is in edit mode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardViewDroppable : ViewModelDroppable<DashBoardItemViewViewModel, ViewModel>
    {
        #region Public Overriden Methods

        public override bool IsDroppableOn(DashBoardItemViewViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A view item can land on chart, KPI or view items and on groups; any other target is
            // refused.
            return (targetViewModel is IDashboardItem) || (targetViewModel is DashBoardGroupViewModel);
        }

        public override bool IsDraggable(DashBoardItemViewViewModel dragViewModel, DragDropType dropType)
        {
            // A view item outside a DashBoardWindowModel is never draggable; otherwise it follows
            // IsEditModeActivated.
            if (dragViewModel.ParentViewModel as DashBoardWindowModel == null)
                return false;
            return (dragViewModel.ParentViewModel as DashBoardWindowModel).IsEditModeActivated;
        }
        #endregion Public Overriden Methods
    }
}
