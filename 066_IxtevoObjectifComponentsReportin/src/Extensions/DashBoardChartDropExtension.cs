/*
 * Handles drops onto a dashboard chart item by passing them to
 * DashBoardDropExtensionHelper.DropOn. The helper reorders dashboard items or moves groups,
 * depending on what is being dragged.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardChartDropExtension : ViewModelDropExtension<DashBoardItemChartViewModel>
    {
        #region implemented abstract members of DropExtension

        #region Public Overriden Methods

        /// <summary>
        /// Every drop onto a chart is accepted here. The helper leaves the drag list untouched when
        /// it finds nothing it can handle.
        /// </summary>
        public override bool CanHandleDrop(DashBoardItemChartViewModel targetViewModel, System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;
        }

        /// <summary>
        /// No confirmation step is requested before a drop onto a chart.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// The list is passed on by ref; the helper empties it once it has handled the drop.
        /// </summary>
        public override void DropOn(DashBoardItemChartViewModel targetViewModel, ref System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DashBoardDropExtensionHelper.DropOn(targetViewModel, ref remainingDragViewModels, dropType);
        }

        #endregion Public Overriden Methods

        #endregion

        /// <summary>
        /// The value -10 matches the KPI and view extensions and is above the -20 of the group
        /// extension.
        /// </summary>
        public override int Priority
        {
            get
            {
                return -10;
            }
        }
    }
}
