/*
 * Serves two dashboard operations: calculating every item of a dashboard request in bundles, and
 * calculating one chart or KPI on its own. In the bundle path, the request's view data is split
 * into bundles, each with a calculation type name and a context element. The calculation is
 * resolved by that name and run either once per bundle or once per item for single-item
 * calculations. Each result is copied into the request's matching child view data by a handler
 * chosen from the item entity's type. Most calculation and copy failures are logged and turned
 * into error data on the affected items instead of being thrown.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    /// <summary>
    /// Holds no instance state apart from the static logger, so every helper is static and one
    /// instance can serve any number of calls.
    /// </summary>
    public class DashBoardBundleService : IModelService
    {
        #region Services
        #region Services - ExecuteCommand
        /// <summary>
        /// Dispatches on an exact, case-sensitive match of the operation id; any other id throws
        /// instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "CalculateAndQueryItemsAsBundle")
            {
                result = this.CalculateAndQueryItemsAsBundle(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateAndQueryItem")
            {
                result = this.CalculateAndQueryItem(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }
        #endregion Services - ExecuteCommand
        #region CalculateAndQueryItemsAsBundle


        /// <summary>
        /// Mutates and returns the first DashBoardQueryBundleViewData found among the inputs, so
        /// callers get back the same object they sent, now filled with results or error data.
        /// </summary>
        public ViewData CalculateAndQueryItemsAsBundle(RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            var queryBundleViewData = inputViewDatas.FirstOrDefault(cur => cur is DashBoardQueryBundleViewData) as DashBoardQueryBundleViewData;
            // Reached when no input view data has the bundle type, including when the input
            // sequence is empty.
            if (queryBundleViewData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_BundleNull");
            }
            var bundlePacker = new DashBoardCalculationBundlePacker();
            var bundles = bundlePacker.PackBundles(session, queryBundleViewData);
            foreach(var bundle in bundles)
            {
                // Holds the shared bundle result for calculations that run once per bundle; it is
                // null for single-item calculations and when resolving or calculating failed, in
                // which case itemCalculation may also be null.
                var result = TryToPreCalculate(session, queryBundleViewData, bundle, out IDashBoardCalculation itemCalculation);
                // A non-empty error message on the request ends all processing at once, so later
                // bundles are not calculated and the request is returned as it stands.
                if(!string.IsNullOrEmpty(queryBundleViewData.ErrorMessage))
                {
                    return queryBundleViewData;
                }
                var bundlesItems = bundle.GetBundleItems();
                foreach (var itemFromBundle in bundlesItems)
                {
                    // The stored entity is queried again because CopyCalculationDataToItem picks
                    // its handler from the entity's runtime type; items whose entity is not found
                    // are skipped silently.
                    var originItem = EntityService.QueryEntity(session, itemFromBundle.EntityId);
                    if (originItem != null) 
                    {
                        // Bundle items are matched to the request's children by InstanceId, and
                        // results are written into those child objects rather than into the
                        // bundle's copies.
                        var viewDataFromChilds = GetItemViewDataFromChilds(queryBundleViewData, itemFromBundle);
                        if (viewDataFromChilds != null)
                        {
                            // If resolving the calculation failed, itemCalculation is null, this
                            // test is false, and the null result goes on to the copy step.
                            if (itemCalculation is IDashBoardSingleItemCalculation)
                            {
                                // Only if Calculation is a DashBoardSingleItemCalculation, we have to calculate each item separately
                                result = TrySingleItemCalculation(session, itemCalculation as IDashBoardSingleItemCalculation, bundle.ContextElement, itemFromBundle);
                                // A null here means the single-item calculation failed, and its
                                // error data is already attached to the item, so copying is
                                // skipped.
                                if (result == null) continue;
                            }
                            // For single-item calculations, result is overwritten on each pass of
                            // the loop, so each item receives only its own result.
                            TryCopyCalculationDataToItem(session, originItem, bundle.ContextElement, result, ref viewDataFromChilds);
                        }
                    }
                }
            }
            return queryBundleViewData;
        }

        /// <summary>
        /// An access-rights failure is reported with a fixed key instead of its message; any other
        /// failure passes on its message. Either way, the error data is spread to all children of
        /// the bundle and null is returned.
        /// </summary>
        private static ViewData TryToPreCalculate(RiaSession session, DashBoardQueryBundleViewData queryBundle, DashBoardCalculationBundle sortedBundle, out IDashBoardCalculation dashBoardCalculation)
        {
            // Assigned first so the out parameter is set even when resolution throws; if only
            // Calculate throws, it keeps the resolved calculation.
            dashBoardCalculation = null;
            try
            {
                dashBoardCalculation = TryGetDashBoardCalculation(sortedBundle.CalculationFullTypeName);
                return PreCalculate(session, dashBoardCalculation, sortedBundle.ContextElement);
            }
            catch(InsufficientAccessRightsException e)
            {
                _logger.Error(e.Message, e);
                DashBoardExceptionHandler.ProvideBundleCildrenWithErrorData(session, sortedBundle.ContextElement, queryBundle, "InsufficientAccessRightsException");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                DashBoardExceptionHandler.ProvideBundleCildrenWithErrorData(session, sortedBundle.ContextElement, queryBundle, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns null for single-item calculations, which are run later per item with that item's
        /// view data.
        /// </summary>
        private static ViewData PreCalculate(RiaSession session, IDashBoardCalculation dashBoardCalculation, IElement bundleContextEntity)
        {
            ViewData result = null;
            // Calculate only
            // Everything which is NOT a DashBoardSingleItemCalculation
            if (!(dashBoardCalculation is IDashBoardSingleItemCalculation))
            {
                result = dashBoardCalculation.Calculate(session, bundleContextEntity);
            }
            return result;
        }

        /// <summary>
        /// On failure, the error data is attached to this item's view data alone and null is
        /// returned, so other items in the bundle are unaffected.
        /// </summary>
        private static ViewData TrySingleItemCalculation(RiaSession session, IDashBoardSingleItemCalculation dashBoardSingleItemCalculation, IElement bundleContextEntity,ViewData itemViewDataFromBundle)
        {
            try
            {
                return dashBoardSingleItemCalculation.Calculate(session, bundleContextEntity, itemViewDataFromBundle);
            }
            catch (InsufficientAccessRightsException e)
            {
                _logger.Error(e.Message, e);
                DashBoardExceptionHandler.ProvideItemWithErrorData(session, bundleContextEntity, itemViewDataFromBundle, "InsufficientAccessRightsException");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                DashBoardExceptionHandler.ProvideItemWithErrorData(session, bundleContextEntity, itemViewDataFromBundle, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Shares the error handling of the other Try methods, and errors are recorded on the
        /// item's view data; the ref lets a handler replace the view data object and have the
        /// caller see it.
        /// </summary>
        private static void TryCopyCalculationDataToItem(RiaSession session, object dashBoardItemAsEntity, IElement itemContextElement, ViewData calculationResult, ref ViewData itemViewDataFromBundle)
        {
            try
            {
                CopyCalculationDataToItem(session, dashBoardItemAsEntity, calculationResult, ref itemViewDataFromBundle);
            }
            catch (InsufficientAccessRightsException e)
            {
                _logger.Error(e.Message, e);
                DashBoardExceptionHandler.ProvideItemWithErrorData(session, itemContextElement, itemViewDataFromBundle, "InsufficientAccessRightsException");
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                DashBoardExceptionHandler.ProvideItemWithErrorData(session, itemContextElement, itemViewDataFromBundle, ex.Message);
            }
        }

        /// <summary>
        /// Chooses a handler by the runtime type of the item entity; entities that are not a KPI,
        /// chart or view, and items without a ContextElement, leave the view data untouched.
        /// </summary>
        private static void CopyCalculationDataToItem(RiaSession session, object dashBoardItemAsEntity, ViewData calculationData, ref ViewData itemViewData)
        {
            switch (dashBoardItemAsEntity)
            {
                case DashBoardKPI dashBoardKPI:

                    {
                        var element = dashBoardKPI.ContextElement;

                        if (element == null) return;
                        var itemViewDataTyped = itemViewData as DashBoardItemKPIViewData;
                        if (TryGetDashBoardItem(session, dashBoardKPI.DashBoardItemTypeName, itemViewDataTyped.DashBoardItemDetailedType) is DashBoardKeyPerformanceIndicatorItemBase dashBoardItem)
                        {
                            // Defaults are set before the copy, so fields the calculation does not
                            // fill keep their default values.
                            dashBoardItem.SetDefaultValue(session, element, itemViewDataTyped);
                            dashBoardItem.CopyCalculationDataToItem(session, element, calculationData, ref itemViewDataTyped);
                        }

                        break;
                    }
                case DashBoardChart dashBoardChart:

                    {
                        var element = dashBoardChart.ContextElement;
                        if (element == null) return;
                        var itemViewDataTyped = itemViewData as DashBoardItemChartViewData;
                        if (!(TryGetDashBoardItem(session, dashBoardChart.DashBoardItemTypeName, itemViewDataTyped.DashBoardItemDetailedType) is DashBoardChartItemBase dashBoardItem)) return;
                        // Existing data points are cleared first, so repeated calculations replace
                        // earlier points instead of adding to them.
                        dashBoardItem.ClearAllDataPoints(ref itemViewDataTyped);
                        dashBoardItem.CopyCalculationDataToItem(session, element, calculationData, ref itemViewDataTyped);
                        // If the calculation produced no points at all, the chart's default values
                        // are applied instead.
                        if (!itemViewDataTyped.DashBoardItemChartDataPoints.Items.Any())
                        {
                            dashBoardItem.SetDefaultValues(itemViewDataTyped);
                        }

                        break;
                    }
                case DashBoardView dashBoardView:
                    {
                        var element = dashBoardView.ContextElement;
                        if (element == null) return;
                        // Views are looked up without a detailed type, so the enum's default value
                        // is passed.
                        if (!(TryGetDashBoardItem(session, dashBoardView.DashBoardItemTypeName, default(DashBoardItemDetailedType)) is DashBoardViewItem dashBoardItem)) return;
                        var itemViewDataTyped = itemViewData as DashBoardItemViewViewData;
                        dashBoardItem.CopyCalculationDataToItem(session, element, calculationData, ref itemViewDataTyped);
                        break;
                    }
            }
        }
        #endregion
        #region CalculateAndQueryItem
        /// <summary>
        /// The item's view data is loaded from storage for the context entity rather than taken
        /// from the inputs; only charts and KPIs are accepted, and anything else throws.
        /// </summary>
        public ViewData CalculateAndQueryItem(RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            ViewData itemViewData = null;

            IDashBoardItem dashBoardItem;
            IElement contextElement = null;

            if (contextEntity is DashBoardChart)
            {
                var chart = contextEntity as DashBoardChart;
                if (chart == null)
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
                }
                var viewData = ViewDataServiceFactory.QueryViewData<DashBoardItemChartViewData>(session, chart);
                if (!DashBoardItemFactory.TryGetDashBoardItem(session, chart.DashBoardItemTypeName, viewData.DashBoardItemDetailedType, out dashBoardItem))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
                }
                itemViewData = viewData;
                contextElement = chart.ContextElement;

            }
            else if (contextEntity is DashBoardKPI)
            {
                var kpi = contextEntity as DashBoardKPI;
                if (kpi == null)
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
                }
                var viewData = ViewDataServiceFactory.QueryViewData<DashBoardItemKPIViewData>(session, kpi);
                // For KPIs the item type name comes from the queried view data, while for charts
                // it comes from the entity.
                if (!DashBoardItemFactory.TryGetDashBoardItem(session, viewData.DashBoardItemTypeName, viewData.DashBoardItemDetailedType, out dashBoardItem))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
                }
                itemViewData = viewData;
                contextElement = kpi.ContextElement;
            }
            else
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
            }

            // The item reports which calculation type it needs; null means no calculation, and the
            // freshly queried view data is returned unchanged.
            var dashBoardCalculationType = dashBoardItem.GetDashBoardCalculation();
            if (dashBoardCalculationType != null)
            {
                if (!DashBoardCalculationFactory.TryGetDashBoardCalculation(dashBoardCalculationType.FullName, out IDashBoardCalculation dashBoardCalculation))
                {
                    throw new Exception("_MESSAGE_|DashBoardService_Exception_CalculationNull");
                }
                ViewData calculationResult;
                if (dashBoardCalculation is IDashBoardSingleItemCalculation singleItemCalculation)
                {
                    calculationResult = TrySingleItemCalculation(session, singleItemCalculation, contextElement, itemViewData);
                }
                else
                {
                    // PreCalculate is not wrapped in a try here, so exceptions from a whole-bundle
                    // calculation reach the caller, unlike in the bundle path.
                    calculationResult = PreCalculate(session, dashBoardCalculation, contextElement);
                }

                // A null result means either a failed single-item calculation, whose error data is
                // already attached, or a calculation that returned nothing; in both cases the copy
                // is skipped.
                if (calculationResult != null )
                {
                     // The context entity is passed as the item entity, so the same type switch
                     // used by the bundle path picks the handler.
                     TryCopyCalculationDataToItem(session, contextEntity, contextElement, calculationResult, ref itemViewData);
                }
            }

            return itemViewData;
        }
        #endregion CalculateAndQueryItem

        #endregion Services


        #region private Helper

        /// <summary>
        /// Searches KPIs first, then charts, then views, and returns the first InstanceId match or
        /// null; if an id occurs in more than one collection, the KPI entry wins.
        /// </summary>
        private static ViewData GetItemViewDataFromChilds(DashBoardQueryBundleViewData queryBundle, ViewData itemViewData)
        {
            ViewData viewDataFromChilds = queryBundle.DashBoardItemKPIs.Items.FirstOrDefault(cur => cur.InstanceId == itemViewData.InstanceId);
            if (viewDataFromChilds != null)
            {
                return viewDataFromChilds;
            }

            viewDataFromChilds = queryBundle.DashBoardItemCharts.Items.FirstOrDefault(cur => cur.InstanceId == itemViewData.InstanceId);
            if (viewDataFromChilds != null)
            {
                return viewDataFromChilds;
            }

            return queryBundle.DashBoardItemViews.Items.FirstOrDefault(cur => cur.InstanceId == itemViewData.InstanceId);
        }

        /// <summary>
        /// An empty name and a name the factory cannot resolve both throw with the same message
        /// key, which TryToPreCalculate catches and turns into bundle error data.
        /// </summary>
        private static IDashBoardCalculation TryGetDashBoardCalculation(string calculationTypeName)
        {
            if (string.IsNullOrEmpty(calculationTypeName))
            {
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_CalculationNull"));
            }

            if (!DashBoardCalculationFactory.TryGetDashBoardCalculation(calculationTypeName, out IDashBoardCalculation dashBoardCalculation))
            {
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_CalculationNull"));
            }

            return dashBoardCalculation;
        }

        /// <summary>
        /// Both failures throw instead of returning null; within the copy path,
        /// TryCopyCalculationDataToItem catches them and records them as error data on the item.
        /// </summary>
        private static IDashBoardItem TryGetDashBoardItem(RiaSession session, string itemTypeName, DashBoardItemDetailedType detailedType)
        {
            if (string.IsNullOrEmpty(itemTypeName))
            {
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_CalculationNull"));
            }

            if (!DashBoardItemFactory.TryGetDashBoardItem(session, itemTypeName, detailedType , out IDashBoardItem dashBoardItem))
            {
                throw new Exception(string.Format("_MESSAGE_|DashBoardService_Exception_ItemNull"));
            }

            return dashBoardItem;
        }


        #endregion private Helper

        #region Logger

        /// <summary>
        /// One logger is shared by all instances and by the static helpers that report caught
        /// exceptions.
        /// </summary>
        static readonly ILog _logger = LogManager.GetLogger(typeof(DashBoardBundleService));

        #endregion Logger
    }
}
