/*
 * Multi-binding converter that produces workload-per-state chart points from two bound values: the
 * chart data point sequence and a WorkloadOrCountContextKind. It builds points through
 * DashBoardWorkloadPerStateDataPointsService and converts real workload values from ticks to
 * man-days. It then adds tooltips and makes sure the chart receives at least one point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class DataPointsToWorkloadPerStateDataPointsConverter : IMultiValueConverter
    {
        public static DataPointsToWorkloadPerStateDataPointsConverter Instance = new DataPointsToWorkloadPerStateDataPointsConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are required: the data points first and the context kind last.
            // Any other count returns null.
            if (values.Count() != 2)
            {
                return null;
            }

            var inputList = values.First() as IEnumerable<DashBoardItemChartDataPointViewModel>;

            if (inputList == null)
            {
                return null;
            }

            var last = values.Last();
            // The type test also rejects null and non-enum placeholders that appear before the
            // binding sources resolve.
            if (!(last is WorkloadOrCountContextKind))
            {
                return null;
            }

            WorkloadOrCountContextKind contextKind = (WorkloadOrCountContextKind)last;
            var returnValue = DashBoardWorkloadPerStateDataPointsService.CreateDashBoardWorkloadPerStateDataPoints(contextKind, inputList).ToList();

            if (contextKind == WorkloadOrCountContextKind.Workload)
            {
                // Only in Workload mode, and only for non-placeholder points, is Value converted
                // from ticks to man-days through TicksToManDaysConverter. Placeholder values are
                // left as the service produced them.
                foreach (var dataPoint in returnValue.Where(dp => !dp.IsPlaceholderValue))
                {
                    dataPoint.Value = (double)TicksToManDaysConverter.Instance.Convert(dataPoint.Value, typeof(double), null, culture);
                }
            }

            // Tooltips are built after the conversion, so any value they read from a point is
            // already in man-days.
            foreach (var dataPoint in returnValue)
            {
                dataPoint.Tooltip = DashBoardWorkloadPerStateDataPointsService.GetTooltip(contextKind, dataPoint);
            }

            // When the service returns nothing, a single dummy point is added so the chart has
            // data. It is added after the tooltip loop and therefore gets no tooltip here.
            if (returnValue.Count == 0)
            {
                returnValue.Add(
                    DashBoardWorkloadPerStateDataPointsService.CreateDummy());
            }

            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
