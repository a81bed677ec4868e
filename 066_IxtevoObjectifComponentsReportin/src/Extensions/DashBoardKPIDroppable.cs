/*
 * Decides when a dashboard KPI item can be dragged and where it can land: onto any IDashboardItem
 * or DashBoardGroupViewModel, and only while its parent dashboard window is in edit mode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardKPIDroppable : ViewModelDroppable<DashBoardItemKPIViewModel, ViewModel>
    {

        #region Public Overriden Methods

        public override bool IsDroppableOn(DashBoardItemKPIViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A KPI can land on another chart, KPI or view item, or on a group; every other target
            // is refused.
            return (targetViewModel is IDashboardItem) || (targetViewModel is DashBoardGroupViewModel);
        }

        public override bool IsDraggable(DashBoardItemKPIViewModel dragViewModel, DragDropType dropType)
        {
            // A KPI without a DashBoardWindowModel parent is never draggable; otherwise the
            // window's edit mode decides.
            if (dragViewModel.ParentViewModel as DashBoardWindowModel == null)
                return false;
            return (dragViewModel.ParentViewModel as DashBoardWindowModel).IsEditModeActivated;
        }

        #endregion Public Overriden Methods
    }
}
