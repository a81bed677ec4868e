/*
 * Turns a sequence of chart data points into an Infragistics BrushCollection, one brush per point
 * in input order. A point with a nonzero color gets exactly that color. A point whose color is
 * zero takes the next entry of a fixed seven-color palette, wrapping around. A null or mismatched
 * value returns an empty collection, while an empty sequence gets a single Gainsboro brush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class DataPointColorToBrushCollectionConverter : IValueConverter
    {
        public static DataPointColorToBrushCollectionConverter Instance = new DataPointColorToBrushCollectionConverter();

        /// <summary>
        /// Fallback colors for uncolored points, handed out in order and restarting at the first
        /// after the seventh.
        /// </summary>
        private static List<Color> DefaultPalette = new List<Color>
        {
            (Color)ColorConverter.ConvertFromString("#FF95bdda"),
            (Color)ColorConverter.ConvertFromString("#FFc9db8a"),
            (Color)ColorConverter.ConvertFromString("#FFf19679"),
            (Color)ColorConverter.ConvertFromString("#FFfcf47d"),
            (Color)ColorConverter.ConvertFromString("#FFc2c5d0"),
            (Color)ColorConverter.ConvertFromString("#ffced508"),
            (Color)ColorConverter.ConvertFromString("#FF2895c3")};

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BrushCollection result = new BrushCollection();

            IEnumerable<DashBoardItemChartDataPointViewModel> inputData = value as IEnumerable<DashBoardItemChartDataPointViewModel>;
            if (inputData == null)
            {
                return result;
            }

            // Starts at -1 so the first pre-increment picks index 0. Only uncolored points advance
            // it, so colors [0, red, 0] use palette entries 0 and 1.
            int count = -1;

            foreach (var dataPoint in inputData)
            {
                Brush brush;

                var defaultColor = (int)dataPoint.Color;

                if (defaultColor != 0)
                {
                    // The integer is read as 0xAARRGGBB. On a little-endian machine byte 3 is
                    // alpha, 2 red, 1 green and 0 blue, so 0xFF336699 gives A=FF, R=33, G=66,
                    // B=99.
                    var color = BitConverter.GetBytes((int)dataPoint.Color);
                    brush = new SolidColorBrush(Color.FromArgb(color[3], color[2], color[1], color[0]));
                }
                else
                {
                    if(++count >= DefaultPalette.Count)
                    {
                        count = 0;
                    }


                    brush = new SolidColorBrush(DefaultPalette[(count)]);
                }

                result.Add(brush);
            }

            // Only a matching but empty sequence reaches this point, and it receives one neutral
            // brush.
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
