/*
 * Converts a bound sequence of dashboard chart data point view models into an observable
 * collection of calculated-property chart data points for a WPF binding.
 * DashBoardCalculatedPropertyChartDataPointsService builds the points. The same service then
 * supplies each point's tooltip, which is stored on the point before the list is wrapped. The
 * static Instance lets markup share one converter object.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ChartDataPoints = Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class DataPointsToCalculatedPropertyDataPointsConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other input, including null, returns null rather than Binding.DoNothing, so the
            // target receives a null value.
            if (value is not IEnumerable<DashBoardItemChartDataPointViewModel> dataPoints)
            {
                return null;
            }

            // ToList enumerates the service's result once, so the tooltip loop and the returned
            // collection work on the same point instances.
            List<ChartDataPoints.DashBoardCalculatedPropertyChartDataPoint> calcDataPoints = DashBoardCalculatedPropertyChartDataPointsService.CreateDashBoardCalculatedPropertyChartDataPoints(dataPoints).ToList();
            foreach (ChartDataPoints.DashBoardCalculatedPropertyChartDataPoint calcPoint in calcDataPoints)
            {
                calcPoint.Tooltip = DashBoardCalculatedPropertyChartDataPointsService.GetTooltip(calcPoint);
            }
            // The ObservableCollection is filled from the finished list, so every point already
            // carries its tooltip when the target sees it.
            return new ObservableCollection<ChartDataPoints.DashBoardCalculatedPropertyChartDataPoint>(calcDataPoints);
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static DataPointsToCalculatedPropertyDataPointsConverter Instance = new DataPointsToCalculatedPropertyDataPointsConverter();
    }
}
