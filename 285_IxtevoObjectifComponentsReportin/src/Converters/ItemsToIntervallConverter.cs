/*
 * Turns a sequence of dashboard chart data points into the Y values stored under the key given by
 * the binding parameter. Any other value type, including null, gives null, and so does an empty
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters;

/// <summary>
/// equivalent to key->YValues (key-value pair) of DashBoardItemChartDataPointViewModel
/// </summary>
internal class ItemsToIntervallConverter : IValueConverter
{
    public static ItemsToIntervallConverter Instance = new ItemsToIntervallConverter();
    
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IEnumerable<DashBoardItemChartDataPointViewModel> dashboardItems)
        {
            return null;
        }

        // The source is enumerated once for Any and again when the lazy Select result is read.
        // Each point must hold the key, and the parameter must not be null.
        return dashboardItems.Any() 
            ? dashboardItems.Select(p => p.YValues[parameter.ToString()]) 
            : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
