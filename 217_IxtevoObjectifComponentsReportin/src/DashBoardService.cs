/*
 * Turns string operation ids into dashboard actions: it saves item and group changes, reloads
 * dashboard window data, renders single items to bitmaps or text, and handles
 * extended-configuration dialogs for items. ExecuteCommand sends each id to one handler. Each
 * handler reads its inputs from inputViewDatas, mostly by type, and from the context entity.
 * Insert and update first write group ids from the client's window data into the stored items,
 * then save the dialog data, reload the parent dashboard, and copy computed item values from the
 * old window data into the reloaded one. Rendering and value-to-text calls get a calculated item
 * from DashBoardBundleService's "CalculateAndQueryItem" command and build a view model from it.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    #region Namespaces.

    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;

    using System.Collections.Generic;
    using System;
    using System.Windows;
    using System.Xml.Serialization;
    using System.IO;
    using System.Linq;
    using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
    using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;

    using System.Windows.Media.Imaging;
    using System.Collections;
    using log4net;

    #endregion

    /// <summary>
    /// Model service whose handlers all take the same (session, contextEntity, inputViewDatas,
    /// filter) arguments, so ExecuteCommand can pass them straight through. None of the handlers
    /// shown reads the filter argument.
    /// </summary>
    public class DashBoardService : Ixtevo.RiaFramework.RiaServices.IModelService
    {
        /// <summary>
        /// Logger shared by every instance of this service.
        /// </summary>
        protected static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(DashBoardService));

        /// <summary>
        /// Matches operationId against fixed, case-sensitive strings and returns whatever the
        /// chosen handler returns. Several handlers return null on purpose, so null does not signal
        /// failure. Any id not listed throws, so a new handler needs a new branch here. For
        /// example, "RemoveDashBoardGroup" runs RemoveDashBoardGroup and the caller receives null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ViewData result = null;

            if (operationId == "InsertItemAndQueryDashboard")
            {
                result = InsertItemAndQueryDashboard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateItemAndQueryDashboard")
            {
                result = UpdateItemAndQueryDashboard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateDashDashboardConfiguration")
            {
                result = UpdateDashDashboardConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveDashBoardGroup")
            {
                result = RemoveDashBoardGroup(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RenderDashBoardItemAsBitmap")
            {
                result = RenderDashBoardItemAsBitmap(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDashBoardItemValueAsString")
            {
                result = GetDashBoardItemValueAsString(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryItemExtendedConfigurationDialog")
            {
                result = QueryItemExtendedConfigurationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateItemExtendedConfiguration")
            {
                result = UpdateItemExtendedConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBackstageContentDashboard")
            {
                result = QueryBackstageContentDashboard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDashBoardChartsAndKPIs")
            {
                result = QueryDashBoardChartsAndKPIs(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RenderDashBoardItemAsBitmapForNotificationSummary")
            {
                result = RenderDashBoardItemAsBitmapForNotificationSummary(session, contextEntity, inputViewDatas, filter);
            }
          
            else
            {
                throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #region Insert/Update DashBoardItemDialog

        /// <summary>
        /// Insert dashboardItemDialogData and returns DashBoardWindowData.
        /// The new Item is Marked.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData InsertItemAndQueryDashboard(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Takes the first input that is KPI, chart or view dialog data. If several are
            // present, the order of inputViewDatas decides which one is inserted.
            var dashBoardItemDialogData = inputViewDatas.FirstOrDefault(cur => cur is DashBoardItemKPIDialogData || cur is DashBoardItemChartDialogData || cur is DashBoardItemViewDialogData);
            var dashBoardWindowData = inputViewDatas.FirstOrDefault(cur => cur is DashBoardWindowData) as DashBoardWindowData;

            // Both inputs are required: the window data supplies current group ids and computed
            // values, and the dialog data supplies the new item.
            if (dashBoardWindowData == null || dashBoardItemDialogData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            // Writes the group ids the client currently shows into the stored items before the new
            // item is saved.
            UpdateItemGroupIds(session, dashBoardWindowData);

            // insert item
            var newItem = InsertItem(session, dashBoardItemDialogData);

            // newItem is the stored entity for the inserted dialog data. Its parent dashboard is
            // reloaded so the result also contains the new item.
            var result = QueryDashBoardFromChild(session, newItem);

            // The reloaded window data has no calculated values. They come from the client's copy,
            // matched by entity id. The new item has no match there and keeps the values returned
            // by the query.
            CopyItemInfoIntoNewerDashBoard(dashBoardWindowData, ref result);

            return result;
        }

        /// <summary>
        /// Loads the stored dashboard by the window's EntityId and returns quietly if none is
        /// found. For each stored KPI, chart and view, it finds the window item whose EntityId.Id
        /// string equals the stored Id.ToString(). It saves only when that item's GroupId differs.
        /// Example: a stored KPI with Id 42 and GroupId 1, and a window item with EntityId.Id "42"
        /// and GroupId 3, gets GroupId 3 and is saved. If the window item also has GroupId 1,
        /// nothing is saved. Stored items with no window match keep their group.
        /// </summary>
        private void UpdateItemGroupIds(RiaFramework.RiaServices.RiaSession session, DashBoardWindowData dashBoardWindow)
        {
            var dashBoard = RiaFramework.RiaServices.EntityService.QueryEntity<ReportingEntityWrapper.DashBoard>(session, dashBoardWindow.EntityId);
            if (dashBoard == null)
            {
                return;
            }

            foreach (var dashBoardKpi in dashBoard.DashBoardKPIs)
            {
                var matchingItem = dashBoardWindow.DashBoardKPIs.Items.FirstOrDefault(kpi => kpi.EntityId.Id == dashBoardKpi.Id.ToString());

                if (matchingItem != null && matchingItem.GroupId != dashBoardKpi.GroupId)
                {
                    dashBoardKpi.GroupId = matchingItem.GroupId;
                    session.SaveOrUpdate(dashBoardKpi);
                }
            }

            foreach (var dashBoardChart in dashBoard.DashBoardCharts)
            {
                var matchingItem = dashBoardWindow.DashBoardCharts.Items.FirstOrDefault(chart => chart.EntityId.Id == dashBoardChart.Id.ToString());

                if (matchingItem != null && matchingItem.GroupId != dashBoardChart.GroupId)
                {
                    dashBoardChart.GroupId = matchingItem.GroupId;
                    session.SaveOrUpdate(dashBoardChart);
                }
            }

            foreach (var dashBoardView in dashBoard.DashBoardViews)
            {
                var matchingItem = dashBoardWindow.DashBoardViews.Items.FirstOrDefault(view => view.EntityId.Id == dashBoardView.Id.ToString());

                if (matchingItem != null && matchingItem.GroupId != dashBoardView.GroupId)
                {
                    dashBoardView.GroupId = matchingItem.GroupId;
                    session.SaveOrUpdate(dashBoardView);
                }
            }
        }

        /// <summary>
        /// Updates dashboardItemDialogData and returns DashBoardWindowData.
        /// The updated Item is Marked.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData UpdateItemAndQueryDashboard(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var dashBoardItemDialogData = inputViewDatas.FirstOrDefault(cur => cur is DashBoardItemKPIDialogData || cur is DashBoardItemChartDialogData || cur is DashBoardItemViewDialogData);
            var dashBoardWindowData = inputViewDatas.FirstOrDefault(cur => cur is DashBoardWindowData) as DashBoardWindowData;

            if (dashBoardWindowData == null || dashBoardItemDialogData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            UpdateItemGroupIds(session, dashBoardWindowData);

            UpdateItem(session, dashBoardItemDialogData);

            // Unlike the insert path, the dashboard is found through contextEntity. It must be a
            // chart, KPI or view entity, otherwise QueryDashBoardFromChild throws the ItemNull
            // message.
            var result = QueryDashBoardFromChild(session, contextEntity);

            CopyItemInfoIntoNewerDashBoard(dashBoardWindowData, ref result);

            return result;
        }

        /// <summary>
        /// Saves the dialog data through the view-data service and then reloads the entity by the
        /// id that service returns. The caller gets an entity it can navigate, not an id.
        /// </summary>
        private static Object InsertItem(RiaFramework.RiaServices.RiaSession session, ViewData dialogModel)
        {
            var entityId = RiaFramework.RiaServices.ViewDataServiceFactory.InsertViewData(session, dialogModel);

            return RiaFramework.RiaServices.EntityService.QueryEntity(session, entityId);
        }

        /// <summary>
        /// Writes the dialog data back to its existing entity through the view-data service and
        /// returns nothing.
        /// </summary>
        private static void UpdateItem(RiaFramework.RiaServices.RiaSession session, ViewData dialogModel)
        {
            RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, dialogModel);
        }

        /// <summary>
        /// Resolves the parent dashboard from a chart, KPI or view entity and throws for any other
        /// type, including null. It queries the window data with 0 as the last argument, whereas
        /// QueryBackstageContentDashboard passes Int16.MaxValue.
        /// </summary>
        private static DashBoardWindowData QueryDashBoardFromChild(RiaFramework.RiaServices.RiaSession session, object childEntity)
        {
            ReportingEntityWrapper.DashBoard dashBoard;

            if (childEntity is ReportingEntityWrapper.DashBoardChart)
            {
                dashBoard = ((ReportingEntityWrapper.DashBoardChart)childEntity).DashBoard;
            }
            else if (childEntity is ReportingEntityWrapper.DashBoardKPI)
            {
                dashBoard = ((ReportingEntityWrapper.DashBoardKPI)childEntity).DashBoard;
            }
            else if (childEntity is ReportingEntityWrapper.DashBoardView)
            {
                dashBoard = ((ReportingEntityWrapper.DashBoardView)childEntity).DashBoard;
            }
            else
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
            }


            return RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<DashBoardWindowData>(session, dashBoard, 0);
        }

        /// <summary>
        /// Copies computed values from an older window data object into a newly queried one. Items
        /// are paired with EqualsIgnoreVersion, so an item still matches after saving changed its
        /// version. Only items present in both objects are touched. Items only in the newer data
        /// keep their queried values, and items only in the older data are ignored. KPIs receive
        /// Value, KPIStatus and Key. Charts receive their data points, additional data, maximum
        /// value and units.
        /// </summary>
        public static void CopyItemInfoIntoNewerDashBoard(DashBoardWindowData dashBoardTransferFrom, ref DashBoardWindowData newerDashBoard)
        {
            foreach (var kpi in newerDashBoard.DashBoardKPIs.Items)
            {
                var otherKpi = dashBoardTransferFrom.DashBoardKPIs.Items.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(kpi.EntityId));
                if (otherKpi != null)
                {
                    kpi.Value = otherKpi.Value;
                    kpi.KPIStatus = otherKpi.KPIStatus;
                    kpi.Key = otherKpi.Key;
                }
            }
            foreach (var chart in newerDashBoard.DashBoardCharts.Items)
            {
                var otherChart = dashBoardTransferFrom.DashBoardCharts.Items.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(chart.EntityId));
                if (otherChart != null)
                {
                    chart.DashBoardItemChartDataPoints = otherChart.DashBoardItemChartDataPoints;
                    chart.AddtionalChartData = otherChart.AddtionalChartData;
                    chart.MaxValue = otherChart.MaxValue;
                    chart.Unit = otherChart.Unit;
                    chart.YAxisValueUnit = otherChart.YAxisValueUnit;
                }
            }
            foreach (var view in newerDashBoard.DashBoardViews.Items)
            {
                var otherView = dashBoardTransferFrom.DashBoardViews.Items.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(view.EntityId));
            }
        }
        #endregion

        #region DashBoard Configuration changed

        /// <summary>
        /// Saves the configuration from the client's window data on the dashboard given as context,
        /// then writes the window's group ids into the stored items. It returns null, so the client
        /// keeps its own window data.
        /// </summary>
        public ViewData UpdateDashDashboardConfiguration(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Unlike the other handlers, this reads only the first input and does not search by
            // type. Window data placed after any other input is therefore rejected.
            var dashBoardWindowData = inputViewDatas.FirstOrDefault() as DashBoardWindowData;
            if (dashBoardWindowData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            //Update the reportingContext
            var dashBoard = contextEntity as ReportingEntityWrapper.DashBoard;
            
            // The context entity must be the dashboard wrapper itself. A child item or any other
            // entity is rejected with the same message as missing window data.
            if (dashBoard == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            // The whole configuration value is replaced by the client's copy. Nothing is merged
            // with what is stored.
            dashBoard.DashBoardConfiguration = dashBoardWindowData.DashBoardConfiguration;
            session.SaveOrUpdate(dashBoard);
            
            UpdateItemGroupIds(session, dashBoardWindowData);

            return null;
        }

        #endregion

        #region Groups

        /// <summary>
        /// Removes a group from a dashboard. It saves the configuration sent by the client, writes
        /// the window's group ids into the stored items, and then deletes every stored KPI, chart
        /// and view whose GroupId equals the GroupId of the DashBoardGroupViewData input. It
        /// returns null.
        /// </summary>
        public ViewData RemoveDashBoardGroup(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ViewData result = null;
            //Update the dashboardConfiguration
            var dashBoardWindowData = inputViewDatas.OfType<DashBoardWindowData>().FirstOrDefault();
            if (dashBoardWindowData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            //Update the groupId of the remaining items
            var groupViewData = inputViewDatas.OfType<DashBoardGroupViewData>().FirstOrDefault();
            if (dashBoardWindowData == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            //Update the reportingContext
            var dashBoard = contextEntity as ReportingEntityWrapper.DashBoard;
            
            if (dashBoard == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            dashBoard.DashBoardConfiguration = dashBoardWindowData.DashBoardConfiguration;
            session.SaveOrUpdate(dashBoard);
            
            UpdateItemGroupIds(session, dashBoardWindowData);

            // Example: if the group's GroupId is 2 and the dashboard's KPIs have GroupIds 1, 2 and
            // 2, the two KPIs with GroupId 2 are passed to session.Delete. Charts and views follow
            // the same rule.
            foreach (var kpi in dashBoard.DashBoardKPIs)
            {
                if (kpi.GroupId == groupViewData.GroupId)
                {
                    session.Delete(kpi);
                }
            };

            foreach (var chart in dashBoard.DashBoardCharts)
            {
                if (chart.GroupId == groupViewData.GroupId)
                {
                    session.Delete(chart);
                }
            };

            foreach (var view in dashBoard.DashBoardViews)
            {
                if (view.GroupId == groupViewData.GroupId)
                {
                    session.Delete(view);
                }
            };
            return result;
        }

        #endregion

        #region DashBoardItem Export


        /// <summary>
        /// Renders one chart or KPI to image bytes. The item is first calculated through
        /// DashBoardBundleService. A chart or KPI view model is then built and rendered with a
        /// print-view template id and the requested encoder, width, height and culture. The result
        /// reports the encoder together with the size the renderer actually produced. Any other
        /// entity type throws.
        /// </summary>
        public ViewData RenderDashBoardItemAsBitmap(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var bitmapExportSettings = inputViewDatas.OfType<CoreViewDatas.BitmapExportSettingsViewData>().FirstOrDefault();
            if (bitmapExportSettings == null)
            {
                // Without export settings from the client, only the encoder is chosen (PNG).
                // Width, height and language tag keep the settings type's defaults.
                bitmapExportSettings = new CoreViewDatas.BitmapExportSettingsViewData { BitmapEncoderKind = CoreViewDatas.BitmapEncoderKind.PngBitmap };
            }

            string templatePowerPointShowId = null;

            // A missing or whitespace-only IETF tag falls back to "en-US". For example, "de-DE" is
            // used as given, but "" or " " becomes "en-US".
            string culture =  string.IsNullOrWhiteSpace(bitmapExportSettings.IetfLanguageTag) ? "en-US" : bitmapExportSettings.IetfLanguageTag;

            System.Windows.Size exportSize;

            MemoryStream exportStream;

            if (contextEntity is ReportingEntityWrapper.DashBoardChart)
            {
                // The item's values are not stored on the entity. This command computes them and
                // returns chart view data, which the view model needs before it can be rendered.
                var calculatedChart = RiaFramework.RiaServices.ModelServiceFactory.ExecuteCommand(session,
                        "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardBundleService",
                        "CalculateAndQueryItem",
                        contextEntity, Enumerable.Empty<RiaViewData.ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>())
                        as ReportingViewDatas.DashBoardItemChartViewData;

                var chartViewModel = RiaViewModel.ViewModelFactory.CreateViewModel<ReportingViewModels.DashBoardItemChartViewModel>(null, calculatedChart);

                // Names the print view used to lay out the chart, passed to the renderer as its
                // template id.
                templatePowerPointShowId = "DashBoardChartPrintView";
                exportStream = RenderService.ViewRenderService.RenderViewAsBitmapMemoryStream(chartViewModel, bitmapExportSettings.BitmapEncoderKind, bitmapExportSettings.BitmapWidth, bitmapExportSettings.BitmapHeight, culture, out exportSize, templatePowerPointShowId);
            }
            else if (contextEntity is ReportingEntityWrapper.DashBoardKPI)
            {
                var calculatedKPI = RiaFramework.RiaServices.ModelServiceFactory.ExecuteCommand(session,
                                                        "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardBundleService",
                                                        "CalculateAndQueryItem",
                                                        contextEntity, Enumerable.Empty<RiaViewData.ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>())
                                                        as ReportingViewDatas.DashBoardItemKPIViewData;

                var kpiViewModel = RiaViewModel.ViewModelFactory.CreateViewModel<ReportingViewModels.DashBoardItemKPIViewModel>(null, calculatedKPI);

                // KPIs use their own print view, so the two item kinds can be laid out
                // differently.
                templatePowerPointShowId = "DashBoardKPIPrintView";
                exportStream = RenderService.ViewRenderService.RenderViewAsBitmapMemoryStream(kpiViewModel, bitmapExportSettings.BitmapEncoderKind, bitmapExportSettings.BitmapWidth, bitmapExportSettings.BitmapHeight, culture, out exportSize, templatePowerPointShowId);
            }
            else
            {
                throw new Exception("item type is not supported for export");
            }

            // The size comes from the renderer's out parameter, not the requested size. The cast
            // to long drops any fraction, so a height of 480.6 is reported as 480.
            return new CoreViewDatas.BitmapExportResultViewData
             {
                 BitmapEncoderKind = bitmapExportSettings.BitmapEncoderKind,
                 BitmapImage = exportStream.ToArray(),
                 BitmapHeight = (long)exportSize.Height,
                 BitmapWidth = (long)exportSize.Width
             };


        }

        /// <summary>
        /// Returns a single-line text form of a KPI as "Name: value", with the value formatted by
        /// DashBoardExportService. For example, a KPI named "Sales" whose value text is "12 %"
        /// gives "Sales: 12 %". The KPI is calculated first, the same way as for bitmap export. Any
        /// other context type throws.
        /// </summary>
        public ViewData GetDashBoardItemValueAsString(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (!(contextEntity is ReportingEntityWrapper.DashBoardKPI dashBoardKpi))
            {
                throw new ArgumentNullException("contextEntity must be of type DashBoardKPI");
            }

            var calculatedKPI = RiaFramework.RiaServices.ModelServiceFactory.ExecuteCommand(session,
                                                        "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardBundleService",
                                                        "CalculateAndQueryItem",
                                                        dashBoardKpi, Enumerable.Empty<RiaViewData.ViewData>(), Enumerable.Empty<RiaFramework.RiaFilter.Filter>())
                                                        as ReportingViewDatas.DashBoardItemKPIViewData;

            ReportingViewModels.DashBoardItemKPIViewModel kpiViewModel = RiaViewModel.ViewModelFactory.CreateViewModel<ReportingViewModels.DashBoardItemKPIViewModel>(null, calculatedKPI);

            // The text is built from the view model and not the raw view data, so it matches what
            // the KPI view model exposes for display.
            var str = $"{kpiViewModel.Name}: {ReportingViewModels.Services.DashBoardExportService.GetKPIValueAsString(kpiViewModel)}";
            
            var resultViewData = new CoreViewDatas.ResultViewData()
            {
                StringResult = str,
            };
            return resultViewData;
        }


        /// <summary>
        /// Finds the item implementation for the dialog's type name and detailed type and asks it
        /// for its extended-configuration dialog. It throws when no implementation exists. It
        /// returns null when the implementation has no extended configuration, so callers must
        /// treat null as "nothing to configure".
        /// </summary>
        public ViewData QueryItemExtendedConfigurationDialog(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            
            // Only chart dialog data is looked up here. KPI or view dialog data among the inputs
            // is not picked up.
            var dialogViewData = inputViewDatas.OfType<ReportingViewDatas.DashBoardItemChartDialogData>().FirstOrDefault();
          
            if (dialogViewData == null)
            {
                throw new ArgumentNullException("no valid input dialogdata found");
            }

            DashBoard.IDashBoardItem dashBoardItemService;
            if (!Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard.DashBoardItemFactory.TryGetDashBoardItem(session, dialogViewData.DashBoardItemTypeName, dialogViewData.DashBoardItemDetailedType, out dashBoardItemService))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
            }

            if (!dashBoardItemService.HasExtendedConfiguration)
            {
                return null;
            }

            return dashBoardItemService.QueryExtendedConfigurationDialog(session, dialogViewData);
        }

        /// <summary>
        /// Takes two inputs. The chart dialog data identifies the item implementation, and the
        /// first input of any other type is the extended dialog's own data. The implementation
        /// converts that dialog data into a configuration string and a display text, which are
        /// returned to the client. The method itself makes no session call. As with the query, it
        /// returns null when the item has no extended configuration.
        /// </summary>
        public ViewData UpdateItemExtendedConfiguration(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {

            // Picks the first input that is not chart dialog data, whatever its type. The order of
            // inputs decides which view data is treated as the extended dialog.
            var dialogViewData = inputViewDatas.FirstOrDefault(v => !(v is ReportingViewDatas.DashBoardItemChartDialogData));
            var dialogDataViewData = inputViewDatas.OfType<ReportingViewDatas.DashBoardItemChartDialogData>().FirstOrDefault();

            if (dialogViewData == null || dialogDataViewData == null)
            {
                throw new ArgumentNullException("no valid input dialogdata found");
            }

            DashBoard.IDashBoardItem dashBoardItemService;
            if (!Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard.DashBoardItemFactory.TryGetDashBoardItem(session, dialogDataViewData.DashBoardItemTypeName, dialogDataViewData.DashBoardItemDetailedType, out dashBoardItemService))
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ItemNull");
            }

            if (!dashBoardItemService.HasExtendedConfiguration)
            {
                return null;
            }

            string extendedConfiguration;
            string extendedConfigurationDisplayText;
            dashBoardItemService.UpdateExtendedConfigurationFromDialogData(session, dialogViewData, out extendedConfiguration, out extendedConfigurationDisplayText);


            var result = new ReportingViewDatas.DashBoardItemExtendedConfigurationViewData()
             {
                 ExtendedConfiguration = extendedConfiguration,
                 ExtendedConfigurationDisplayText = extendedConfigurationDisplayText,
             };

            return result;
        }

        #endregion

        #region Backstage Content Dashboard


        /// <summary>
        /// Returns the dashboard's window data marked as backstage content. The context may be the
        /// dashboard wrapper itself, or an IDomainElement that is wrapped through its SubtypeName.
        /// If neither yields a dashboard, it returns null instead of throwing. It passes
        /// Int16.MaxValue (32767) as the query's last argument, where QueryDashBoardFromChild
        /// passes 0.
        /// </summary>
        public ViewData QueryBackstageContentDashboard(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var dashBoard = contextEntity as ReportingEntityWrapper.DashBoard;

            if (dashBoard == null)
            {
                var entity = contextEntity as Objectif.Components.EntityComponent.Entities.IDomainElement;
                if (entity != null)
                {
                    dashBoard = RiaFramework.RiaServices.EntityService.GetWrapperInstance(session, entity.SubtypeName, entity) as ReportingEntityWrapper.DashBoard;
                }
            }

            if (dashBoard == null)
            {
                return null;
            }

            // IsBackstageContent is set after the query, so it reflects how this result is used
            // and is not read from the dashboard entity.
            var result = RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<DashBoardWindowData>(session, dashBoard, Int16.MaxValue);
            result.IsBackstageContent = true;
            return result;
        }
        
        #endregion

        #region Query Charts and Kpis

        /// <summary>
        /// Lists a dashboard's charts and KPIs in a single view data using the LoadNewInstances
        /// query strategy. The context must be the dashboard wrapper, otherwise an exception is
        /// thrown.
        /// </summary>
        public ViewData QueryDashBoardChartsAndKPIs(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var dashBoard = contextEntity as ReportingEntityWrapper.DashBoard;

            if (dashBoard == null)
            {
                throw new ArgumentNullException("contextEntity must not be null.");
            }

            var result = new CoreViewDatas.SelectedDashBoardItemsViewData();
            result.DashBoardCharts = RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<CoreViewDatas.SelectedDashBoardItemViewData>(session, dashBoard.DashBoardCharts, RiaFramework.RiaServices.Query.QueryStrategy.LoadNewInstances);
            result.DashBoardIKPIs = RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<CoreViewDatas.SelectedDashBoardItemViewData>(session, dashBoard.DashBoardKPIs, RiaFramework.RiaServices.Query.QueryStrategy.LoadNewInstances);

            
            // Both lists use the same item type, so IsKPI is the only thing that marks KPI
            // entries. Charts keep the property's default value.
            foreach (var cur in result.DashBoardIKPIs.Items)
            {
                cur.IsKPI = true;
            };
            return result;
        }


        #endregion

        #region


        /// <summary>
        /// Variant of bitmap export for notification summaries. It returns null instead of an image
        /// when the chart or KPI has no ContextElement. It also returns null for any other entity
        /// type, because contextElement then stays null, whereas RenderDashBoardItemAsBitmap would
        /// throw.
        /// </summary>
        public ViewData RenderDashBoardItemAsBitmapForNotificationSummary(RiaFramework.RiaServices.RiaSession session, Object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            Objectif.Components.EntityComponent.Entities.IElement contextElement = null;

            if (contextEntity is ReportingEntityWrapper.DashBoardChart)
            {
                contextElement = ((ReportingEntityWrapper.DashBoardChart)contextEntity).ContextElement;                
            }
            else if (contextEntity is ReportingEntityWrapper.DashBoardKPI)
            {
                contextElement = ((ReportingEntityWrapper.DashBoardKPI)contextEntity).ContextElement;
            }

            if (contextElement == null)
            {
                return null;
            }

            // Otherwise it renders exactly as RenderDashBoardItemAsBitmap does, with the same
            // inputs and filter.
            return (CoreViewDatas.BitmapExportResultViewData)RenderDashBoardItemAsBitmap(session, contextEntity, inputViewDatas, filter);


        }

        #endregion
    }
}
