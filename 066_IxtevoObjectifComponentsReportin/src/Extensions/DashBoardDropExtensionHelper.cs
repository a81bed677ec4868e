/*
 * Carries out drops on dashboard elements for the chart, KPI, view and group drop extensions. If
 * any dragged model is an IDashboardItem, it updates the dashboard configuration, calls the
 * InsertItemAbove operation with the dashboard, the target and all dragged models, and rebuilds
 * the item collections of the dashboard that comes back. If a group is dropped on a group, it
 * moves the group, rebuilds the groups in Position order and stores the layout through
 * DashboardLayoutService. Both handled cases empty the caller's drag list; other drops leave it
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions
{
    internal static class DashBoardDropExtensionHelper
    {
        #region Constants

        /// <summary>
        /// Service and operation ids handed to ViewModelService.ExecuteOperation for the item
        /// insert.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardDragAndDropService";
        private const string OperationId = "InsertItemAbove";

        #endregion Constants

        #region Internal Static Members

        public static void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // The target's parent must be the dashboard window; drops on elements outside one are
            // ignored and the drag list stays intact.
            DashBoardWindowModel currentDashboard = targetViewModel.ParentViewModel as DashBoardWindowModel;
            if (currentDashboard == null)
                return;

            // Taken if even one dragged model is an IDashboardItem; the whole list, including any
            // non-items, then goes to the service.
            if (remainingDragViewModels.OfType<IDashboardItem>().Cast<ViewModel>().ToList().Any())
            {
                // Runs before the operation, so the dashboard sent to the service already has its
                // configuration updated.
                currentDashboard.UpdateDashBoardConfiguration();
                // The variable now holds the dashboard returned by the service, or null if the
                // result is not a DashBoardWindowModel, in which case nothing is rebuilt.
                currentDashboard = InsertItemAboveAndQueryNewDashBoard(currentDashboard, targetViewModel, remainingDragViewModels);

                if (currentDashboard != null)
                    ReInitializeItems(currentDashboard);

                // Emptied even when the service returned no dashboard, so the drag counts as
                // handled either way.
                remainingDragViewModels.Clear();
            }
            else if (targetViewModel is DashBoardGroupViewModel)
            {
                // Only the first dragged group is moved; any others are ignored but still cleared.
                // With no dragged group the list is left as it was.
                DashBoardGroupViewModel dashBoardGroupToSwitch = remainingDragViewModels.OfType<DashBoardGroupViewModel>().FirstOrDefault();
                if (dashBoardGroupToSwitch != null)
                {
                    currentDashboard.MoveItemInDashBoardGroups(dashBoardGroupToSwitch, (DashBoardGroupViewModel)targetViewModel);

                    if (currentDashboard != null)
                    {
                        // Groups are reordered first, and only then is the layout written through
                        // DashboardLayoutService.
                        ReInitializeGroups(currentDashboard);
                        DashboardLayoutService.UpdateDashDashboardConfiguration(currentDashboard);
                    }

                    remainingDragViewModels.Clear();
                }
            }
        }

        #endregion Internal Static Members

        #region Private Members

        /// <summary>
        /// The list is ordered dashboard, target, then the dragged models in drag order; two
        /// dragged items give four models.
        /// </summary>
        private static IEnumerable<ViewModel> GetServiceInputViewModels(DashBoardWindowModel currentDashboard, ViewModel targetViewModel, IEnumerable<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> toBeUpdatedViewModels = new List<ViewModel>
            {
                currentDashboard,
                targetViewModel
            };
            toBeUpdatedViewModels.AddRange(remainingDragViewModels);
            return toBeUpdatedViewModels;
        }

        private static DashBoardWindowModel InsertItemAboveAndQueryNewDashBoard(DashBoardWindowModel currentDashboard, ViewModel targetViewModel, IEnumerable<ViewModel> remainingDragViewModels)
        {
            IEnumerable<ViewModel> updatedVMs = GetServiceInputViewModels(currentDashboard, targetViewModel, remainingDragViewModels);

            // The dashboard is passed as context and inside the models to update, and it is the
            // single model queried back. The cast gives null for any other result type.
            return ViewModelService.ExecuteOperation(ServiceId, OperationId, currentDashboard, updatedVMs, new[] { currentDashboard }) as DashBoardWindowModel;
        }

        /// <summary>
        /// Rebuilds the chart, KPI and view collections in turn. Each one is removed entry by entry
        /// and then reinserted at indices 0, 1, 2... from a snapshot, which keeps the existing
        /// order.
        /// </summary>
        private static void ReInitializeItems(DashBoardWindowModel currentDashboard)
        {
            // The snapshot is required because the live collection is emptied before the items are
            // put back.
            List<DashBoardItemChartViewModel> currentDashboardDashBoardCharts = currentDashboard.DashBoardCharts.ToList();

            // remove all items
            foreach (DashBoardItemChartViewModel c in currentDashboardDashBoardCharts)
            {
                currentDashboard.RemoveItemFromDashBoardCharts(c);
            }
            // insert items in the right order
            int i = 0;
            // For example, charts [A, B, C] are reinserted as A at 0, B at 1 and C at 2.
            foreach (DashBoardItemChartViewModel c in currentDashboardDashBoardCharts )
            {
                currentDashboard.InsertItemInDashBoardCharts(i++, c);
            }

            List<DashBoardItemKPIViewModel> currentDashboardDashBoardKPIs = currentDashboard.DashBoardKPIs.ToList();

            // remove all items
            foreach (DashBoardItemKPIViewModel c in currentDashboardDashBoardKPIs)
            {
                currentDashboard.RemoveItemFromDashBoardKPIs(c);
            }
            // insert items in the right order
            i = 0;
            // i was reset above, so the KPIs also start at index 0, and the views after them do
            // the same.
            foreach (DashBoardItemKPIViewModel c in currentDashboardDashBoardKPIs)
            {
                currentDashboard.InsertItemInDashBoardKPIs(i++, c);
            }

            List<DashBoardItemViewViewModel> currentDashboardDashBoardViews = currentDashboard.DashBoardViews.ToList();

            // remove all items
            foreach (DashBoardItemViewViewModel c in currentDashboardDashBoardViews)
            {
                currentDashboard.RemoveItemFromDashBoardViews(c);
            }
            // insert items in the right order
            i = 0;
            foreach (DashBoardItemViewViewModel c in currentDashboardDashBoardViews)
            {
                currentDashboard.InsertItemInDashBoardViews(i++, c);
            }
        }

        /// <summary>
        /// Unlike the items, groups are first sorted by Position and then reinserted without an
        /// explicit index.
        /// </summary>
        private static void ReInitializeGroups(DashBoardWindowModel currentDashboard)
        {
            // OrderBy is stable, so groups with equal Position keep their current relative order.
            List<DashBoardGroupViewModel> currentDashboardDashBoardGroups = currentDashboard.DashBoardGroups.OrderBy(g => g.Position).ToList();

            // remove all items
            foreach (DashBoardGroupViewModel c in currentDashboardDashBoardGroups)
            {
                currentDashboard.RemoveItemFromDashBoardGroups(c);
            }
            // insert items in the right order
            foreach (DashBoardGroupViewModel c in currentDashboardDashBoardGroups)
            {
                currentDashboard.InsertItemInDashBoardGroups(c);
            }
        }
        #endregion Private Members
    }
}
