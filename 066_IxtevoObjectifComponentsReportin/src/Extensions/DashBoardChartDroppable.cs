/*
 * Decides when a dashboard chart item can be dragged and where it can land. It can land on any
 * IDashboardItem or DashBoardGroupViewModel, and it can be dragged only while its parent dashboard
 * window is in edit mode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardChartDroppable : ViewModelDroppable<DashBoardItemChartViewModel, ViewModel>
    {

        #region Public Overriden Methods

        public override bool IsDroppableOn(DashBoardItemChartViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Charts can land on another chart, KPI or view item, or on a group; any other target
            // is refused.
            return (targetViewModel is IDashboardItem) || (targetViewModel is DashBoardGroupViewModel);
        }

        public override bool IsDraggable(DashBoardItemChartViewModel dragViewModel, DragDropType dropType)
        {
            // A chart whose parent is not a DashBoardWindowModel is never draggable; otherwise it
            // follows the window's IsEditModeActivated flag.
            if (dragViewModel.ParentViewModel as DashBoardWindowModel == null)
                return false;
            return (dragViewModel.ParentViewModel as DashBoardWindowModel).IsEditModeActivated;
        }

        #endregion Public Overriden Methods
    }
}
