/*
 * Handles drops onto a dashboard view item by passing them to DashBoardDropExtensionHelper.DropOn.
 * Dragged dashboard items are inserted relative to this view through the server operation and the
 * item lists are rebuilt.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardViewDropExtension : ViewModelDropExtension<DashBoardItemViewViewModel>
    {
        #region implemented abstract members of DropExtension

        #region Public Overriden Methods

        /// <summary>
        /// Every drop onto a view item is accepted; the helper leaves unhandled drags untouched.
        /// </summary>
        public override bool CanHandleDrop(DashBoardItemViewViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;
        }

        /// <summary>
        /// No confirmation is asked before dropping onto a view item.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// The helper empties the by-ref list when it handles the drop.
        /// </summary>
        public override void DropOn(DashBoardItemViewViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DashBoardDropExtensionHelper.DropOn(targetViewModel, ref remainingDragViewModels, dropType);
        }


        #endregion Public Overriden Methods

        #endregion

        /// <summary>
        /// The value -10 is the same as for the chart and KPI extensions and above the group
        /// extension's -20.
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
