/*
 * Builds an Infragistics brush collection from chart data points, one brush per point. Each brush
 * is the point's icon color from GetColorFromIconConverter, brightened by 0.5 through
 * GetBrightenedColor. Mismatched or null input returns an empty collection, and an empty sequence
 * gets one Gainsboro brush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class IconsToBrushCollectionConverter : IValueConverter
    {
        public static IconsToBrushCollectionConverter Instance = new IconsToBrushCollectionConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = new GetColorFromIconConverter();
            var result = new Infragistics.BrushCollection();
            if (!(value is IEnumerable<DashBoardItemChartDataPointViewModel> inputList))
            {
                return result;
            }

            foreach(var dataPoint in inputList)
            {
                // The icon converter's result is cast directly to SolidColorBrush, so it must
                // return one for every icon a data point can carry.
                var color = (SolidColorBrush)converter.Convert(dataPoint.Icon, targetType, parameter, culture);
                result.Add(new SolidColorBrush(color.Color.GetBrightenedColor(0.5)));
            }

            // Reached only for a matching but empty sequence, which gets one neutral brush.
            if(!result.Any())
            {
                result.Add(Brushes.Gainsboro);
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
