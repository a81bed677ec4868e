/*
 * Handles drops onto a dashboard KPI item by passing them to DashBoardDropExtensionHelper.DropOn.
 * Dragged dashboard items are inserted relative to the KPI through the server operation; other
 * drags are left unhandled.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardKPIDropExtension : ViewModelDropExtension<DashBoardItemKPIViewModel>
    {
        #region implemented abstract members of DropExtension

        #region Public Overriden Methods

        /// <summary>
        /// Every drop onto a KPI is accepted; the helper decides whether anything happens.
        /// </summary>
        public override bool CanHandleDrop(DashBoardItemKPIViewModel targetViewModel, System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;
        }

        /// <summary>
        /// Drops onto a KPI never ask for confirmation.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// The list is passed by ref, and the helper clears it once the drop is handled.
        /// </summary>
        public override void DropOn(DashBoardItemKPIViewModel targetViewModel, ref System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DashBoardDropExtensionHelper.DropOn(targetViewModel, ref remainingDragViewModels, dropType);
        }

        #endregion Public Overriden Methods

        #endregion

        /// <summary>
        /// The value -10 is shared with the chart and view extensions and is above the group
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
