/*
 * Handles drops onto a dashboard group by passing them to DashBoardDropExtensionHelper.DropOn. A
 * dragged group is moved among the groups, and any dragged dashboard item goes through the item
 * insert path with the group as target.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    public class DashBoardGroupDropExtension : ViewModelDropExtension<DashBoardGroupViewModel>
    {
        #region implemented abstract members of DropExtension

        #region Private Members

        DashBoardWindowModel _currentDashboard;

        #endregion Private Members

        #region Public Overriden Methods

        /// <summary>
        /// Every drop onto a group is accepted; the helper leaves the list unchanged when neither
        /// items nor groups are dragged.
        /// </summary>
        public override bool CanHandleDrop(DashBoardGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;
        }

        /// <summary>
        /// Drops onto a group never ask for confirmation.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }


        /// <summary>
        /// The helper checks for dragged items first, so a mixed list of items and groups is
        /// handled as an item insert, not a group move.
        /// </summary>
        public override void DropOn(DashBoardGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DashBoardDropExtensionHelper.DropOn(targetViewModel, ref remainingDragViewModels, dropType);
        }


        #endregion Public Overriden Methods
        #endregion

        #region implemented abstract members of IViewModelDropExtension

        /// <summary>
        /// The value -20 is lower than the -10 used by the chart, KPI and view drop extensions.
        /// </summary>
        public override int Priority
        {
            get
            {
                return -20;
            }
        }

        #endregion
    }
}
