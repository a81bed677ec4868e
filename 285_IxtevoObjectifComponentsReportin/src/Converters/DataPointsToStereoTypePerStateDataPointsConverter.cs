/*
 * Builds stereotype-per-state chart points from raw chart data points through
 * DashBoardStereoTypePerStateDataPointsService. It then attaches a tooltip from the same service
 * to each point and hands them to the view as an ObservableCollection. Null or mismatched input
 * gives null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class DataPointsToStereoTypePerStateDataPointsConverter : IValueConverter
    {
        public static DataPointsToStereoTypePerStateDataPointsConverter Instance = new DataPointsToStereoTypePerStateDataPointsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IEnumerable<DashBoardItemChartDataPointViewModel> inputList))
            {
                return null;
            }
            // ToList materializes the points once, so the tooltips set below land on the same
            // objects that go into the returned collection.
            var returnValue = DashBoardStereoTypePerStateDataPointsService.CreateDashBoardStereoTypePerStateDataPoints(inputList).ToList();
            
            foreach(var dataPoint in returnValue)
            {
                dataPoint.Tooltip = DashBoardStereoTypePerStateDataPointsService.GetTooltip(dataPoint);
            }
            // An empty service result yields an empty collection, with no placeholder point.
            return new ObservableCollection<DashBoardStereoTypePerStateDataPoint>(returnValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
