using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper
{
    /// <summary>
    /// Puts an error message and the item type's default values on dashboard items whose
    /// calculation failed.
    /// </summary>
    public static class DashBoardExceptionHandler
    {
        /// <summary>
        /// Handles corrupted item. Modifies given <paramref name="corruptedItem"/> and sets an error message and a default value.
        /// </summary>
        /// <param name="session">The acting session.</param>
        /// <param name="contextElement">The context element of the item.</param>
        /// <param name="corruptedItem">Data from database about corrupted item.</param>
        /// <param name="exceptionMessage">The error message to set.</param>
        public static void ProvideItemWithErrorData(RiaSession session, IElement contextElement, ViewData corruptedItem, string exceptionMessage)
        {
            // Each cast is tried in turn, so an item of any other view data type is left
            // untouched.
            var kpi = corruptedItem as DashBoardItemKPIViewData;
            if (kpi != null)
            {
                kpi.ErrorMessage = exceptionMessage;
                // The KPI default can depend on the session and context element, unlike charts and
                // views.
                var dashBoardItem = TryGetDashBoardItem(session, kpi.DashBoardItemTypeName, kpi.DashBoardItemDetailedType) as DashBoardKeyPerformanceIndicatorItemBase;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValue(session, contextElement, kpi);
                }
            }

            var chart = corruptedItem as DashBoardItemChartViewData;
            if (chart != null)
            {
                chart.ErrorMessage = exceptionMessage;
                var dashBoardItem = TryGetDashBoardItem(session, chart.DashBoardItemTypeName, chart.DashBoardItemDetailedType) as DashBoardChartItemBase;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValues(chart);
                }
            }

            var view = corruptedItem as DashBoardItemViewViewData;
            if (view != null)
            {
                view.ErrorMessage = exceptionMessage;
                // View items have no detailed type, so the default one is used for the lookup.
                var dashBoardItem = TryGetDashBoardItem(session, view.DashBoardItemTypeName, DashBoardItemDetailedType.Undefined) as DashBoardViewItem;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValues(view);
                }
            }
        }

        /// <summary>
        /// Handles corrupted calculation with multiple items on a board. Sets an error message and a default value to all items on the same context element on the board.
        /// </summary>
        /// <param name="session">The acting session.</param>
        /// <param name="contextElement">The context element of the item.</param>
        /// <param name="corruptedBundle">The complete data from database to all items on the same context element on the board.</param>
        /// <param name="exceptionMessage">The error message to set.</param>
        public static void ProvideBundleCildrenWithErrorData(RiaSession session, IElement contextElement, DashBoardQueryBundleViewData corruptedBundle, string exceptionMessage)
        {
            // The error message goes only on the bundle; the child items get default values but no
            // message of their own.
            corruptedBundle.ErrorMessage = exceptionMessage;

            // Sets default values declared individually within each item
            SetDefaultValuesToChilds(session, contextElement, corruptedBundle);
        }

        /// <summary>
        /// Children of a bundle that share one context element all get the same element passed on
        /// for their defaults.
        /// </summary>
        private static void SetDefaultValuesToChilds(RiaSession session, IElement contextElement, DashBoardQueryBundleViewData queryBundle)
        {
            for (int i = 0; i < queryBundle.DashBoardItemKPIs.Items.Count; i++)
            {
                DashBoardItemKPIViewData kpi = queryBundle.DashBoardItemKPIs.Items[i];
                var dashBoardItem = TryGetDashBoardItem(session, kpi.DashBoardItemTypeName, kpi.DashBoardItemDetailedType) as DashBoardKeyPerformanceIndicatorItemBase;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValue(session, contextElement, kpi);
                }
            }
            for (int i = 0; i < queryBundle.DashBoardItemCharts.Items.Count; i++)
            {
                DashBoardItemChartViewData chart = queryBundle.DashBoardItemCharts.Items[i];
                var dashBoardItem = TryGetDashBoardItem(session, chart.DashBoardItemTypeName, chart.DashBoardItemDetailedType) as DashBoardChartItemBase;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValues(chart);
                }
            }
            for (int i = 0; i < queryBundle.DashBoardItemViews.Items.Count; i++)
            {
                DashBoardItemViewViewData view = queryBundle.DashBoardItemViews.Items[i];
                var dashBoardItem = TryGetDashBoardItem(session, view.DashBoardItemTypeName, DashBoardItemDetailedType.Undefined) as DashBoardViewItem;
                if (dashBoardItem != null)
                {
                    dashBoardItem.SetDefaultValues(view);
                }
            }
        }

        /// <summary>
        /// Throws instead of returning null, so the null checks at the call sites are reached only
        /// when the found item is of another base type.
        /// </summary>
        private static IDashBoardItem TryGetDashBoardItem(RiaSession session, string itemTypeName, DashBoardItemDetailedType detailedType)
        {
            IDashBoardItem dashBoardItem;
            if (!DashBoardItemFactory.TryGetDashBoardItem(session, itemTypeName, detailedType, out dashBoardItem))
            {
                // Only the last dot-separated part of the type name goes into the message, such as
                // "StereoTypePerStateChartItem" for a fully qualified name.
                var itemTypeString = itemTypeName.Split('.').Last();
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_ItemNull|{0}", itemTypeString));
            }

            return dashBoardItem;
        }
    }
}
