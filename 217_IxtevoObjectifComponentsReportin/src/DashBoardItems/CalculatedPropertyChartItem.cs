/*
 * Chart dashboard item that pairs with DashBoardCalculatedPropertyChartCalculation and lets the
 * user pick which calculated properties to plot. Calculation output is copied point by point into
 * the item's chart data, and no placeholder points are set. Its extended configuration runs
 * through a service dialog: the chosen properties, with name and colour, are serialized to XML and
 * summarized as a sorted, comma-separated list of names, and the same summary is rebuilt when a
 * stored chart configuration is read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems
{
    public class CalculatedPropertyChartItem : DashBoardChartItemBase
    {
        public override Type GetDashBoardCalculation()
        {
            return typeof(DashBoardCalculatedPropertyChartCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemChartViewData resultViewData)
        {
            // Any result that is not chart view data, null included, aborts with an exception; the
            // existing points in resultViewData are cleared only after this check passes.
            if (!(calculationResult is DashBoardItemChartViewData calculatedChartData))
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ServiceOperationResultIsEmpty");
            ClearAllDataPoints(ref resultViewData);
            foreach (DashBoardItemChartDataPointViewData dataPoint in calculatedChartData.DashBoardItemChartDataPoints.Items)
            {
                // Each point is a new object, but its YValues dictionary is the same instance as
                // the calculation's, so a change to one shows in the other.
                resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData
                {
                    XValue = dataPoint.XValue,
                    YValues = dataPoint.YValues,
                    Name = dataPoint.Name,
                    Icon = dataPoint.Icon,
                    Color = dataPoint.Color
                });
            }
        }

        /// <summary>
        /// Empty override: unlike the base, no three placeholder points are added.
        /// </summary>
        public override void SetDefaultValues(DashBoardItemChartViewData resultViewData)
        {
        }

        public override bool HasExtendedConfiguration=> true;

        public override ViewData QueryExtendedConfigurationDialog(RiaSession session, ViewData itemConfigurationDialogData)
        {
            // Without dialog data there is nothing to send, so no service call is made.
            if (itemConfigurationDialogData == null) return null;

            const string serviceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardChartItemService";
            const string operationId = "QueryCalculatedPropertyChartItemConfigurationDialog";

            // The service receives no context entity and the incoming dialog data as its only view
            // data, with no filters.
            return ModelServiceFactory.ExecuteCommand(session, serviceId, operationId,
                null, new List<ViewData> { itemConfigurationDialogData }, Enumerable.Empty<Filter>());
        }

        public override void UpdateExtendedConfigurationFromDialogData(RiaSession session, ViewData extendedConfigurationDialogData,
                                                                    out string serializedExtendedConfiguration,
                                                                    out string extendedConfigurationDisplayText)
        {
            var dialogData = extendedConfigurationDialogData as CalculatedPropertyChartItemConfigurationDialogData;
            // Data of any other type gives null for both outputs instead of an exception.
            if (dialogData == null)
            {
                serializedExtendedConfiguration = null;
                extendedConfigurationDisplayText = null;
                return;
            }

            var extendedConfiguration = new CalculatedPropertyChartItemExtendedConfiguration();

            extendedConfiguration.SelectedProperties = new List<CalculatedPropertyChartItemProperty>();
            // Only name and colour are kept for each selected property, in the order of the
            // dialog's list.
            foreach (var property in dialogData.SelectedProperties.Items)
            {
                var calculatedPropertyChartItemProperty = new CalculatedPropertyChartItemProperty
                    {
                        Name = property.Name,
                        Color = property.Color
                    };
                extendedConfiguration.SelectedProperties.Add(calculatedPropertyChartItemProperty);
            }

            serializedExtendedConfiguration = extendedConfiguration.ToXml();
            extendedConfigurationDisplayText = GetExtendedConfigurationDisplayText(extendedConfiguration);
        }

        private string GetExtendedConfigurationDisplayText(CalculatedPropertyChartItemExtendedConfiguration extendedConfiguration)
        {
            // Names are sorted before joining; selected properties Cost and Budget, for example,
            // give "Budget, Cost", and an empty selection gives an empty string.
            return string.Join(", ", extendedConfiguration.SelectedProperties.OrderBy(p => p.Name).Select(p => p.Name));
        }

        public override void GetExtendedConfigurationData(RiaSession session, string serializedItemConfiguration,
                                                          out string serializedExtendedConfiguration,
                                                          out string extendedConfigurationDisplayText)
        {
            // Both outputs stay null when there is no configuration, the chart configuration has
            // no extended part, or parsing either part yields null.
            serializedExtendedConfiguration = null;
            extendedConfigurationDisplayText = null;

            if (string.IsNullOrEmpty(serializedItemConfiguration))
                return;

            var chartConfiguration = ChartConfiguration.FromXml(serializedItemConfiguration);
            if (chartConfiguration == null || string.IsNullOrWhiteSpace(chartConfiguration.ExtendedConfiguration))
                return;

            var extendedConfiguration = CalculatedPropertyChartItemExtendedConfiguration.FromXml(chartConfiguration.ExtendedConfiguration);
            if (extendedConfiguration == null)
                return;

            // The stored XML string is returned unchanged; the parsed object serves only to build
            // the display text.
            serializedExtendedConfiguration = chartConfiguration.ExtendedConfiguration;
            extendedConfigurationDisplayText = GetExtendedConfigurationDisplayText(extendedConfiguration);
        }
    }
}
