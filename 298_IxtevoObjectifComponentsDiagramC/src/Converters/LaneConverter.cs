/*
 * Returns one number for laying out a lane, chosen by the parameter X, Y, DX or DY and by the
 * lane's orientation, from four bound values: from, to, orientation and border width. A missing
 * parameter or malformed values are traced and give 0.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class LaneConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(parameter as string))
            {
                Trace.TraceError("LaneConverter: parameter {0} ist not a valid.", parameter);
                return 0;
            }

            if (values == null ||
                values.Length != 4 ||
                !(values[0] is double) ||
                !(values[1] is double) ||
                !(values[2] is OrientationKind) ||
                !(values[3] is double))
            {
                Trace.TraceError("LaneConverter: values {0} ist not a valid.", values);
                return 0;
            }

            var from = (double) values[0];
            var to = (double) values[1];
            var orientation = (OrientationKind) values[2];
            var borderWidth = (double) values[3];
            double res = 0;
            // For a vertical lane the results are X = border width, Y = 0, DX = border width and
            // DY = to. For any other orientation they are X = 0, Y = border width, DX = from and
            // DY = border width. For example, a vertical lane with to 300 gives DY 300.
            switch (parameter as string)
            {
                case "X":
                    res = orientation.Equals(OrientationKind.Vertical) ? borderWidth : 0;
                    break;
                case "Y":
                    res = orientation.Equals(OrientationKind.Vertical) ? 0 : borderWidth;
                    break;
                case "DX":
                    res = orientation.Equals(OrientationKind.Vertical) ? borderWidth : from;
                    break;
                case "DY":
                    res = orientation.Equals(OrientationKind.Vertical) ? to : borderWidth;
                    break;
                default:
                    // An unknown parameter is traced and returns the starting value of 0.
                    Trace.TraceError("LaneConverter: parameter {0} ist not a valid. Valid are ('X','Y','DX','DY')",
                        parameter);
                    break;
            }

            return res;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
