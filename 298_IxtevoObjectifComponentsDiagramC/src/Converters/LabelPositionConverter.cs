/*
 * Moves a label's anchor coordinate back by all, half or none of the label's measured width or
 * height, depending on its LabelAnchorKind. The parameter Hor or Ver picks the axis, while the
 * same first value serves as the anchor for both. Each malformed input is traced as an error and
 * answered with Binding.DoNothing, which leaves the target's current value in place.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class LabelPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] := UIAreaViewModel.Edge.PositionX
            // values[1] := UIAreaViewModel.Label.LabelCorner
            // values[2] := MeasuredSize
            // values[3] := MeasuredSize.Width
            // values[4] := MeasuredSize.Height

            string mode = parameter as string;
            if (mode != "Hor" && mode != "Ver")
            {
                Trace.TraceError("invalid converter parameter");
                return Binding.DoNothing;
            }

            if (values.Length != 5)
            {
                Trace.TraceError("invalid value length");
                return Binding.DoNothing;
            }

            if (!(values[0] is double))
            {
                Trace.TraceError("invalid LabelX value");
                return Binding.DoNothing;
            }

            if (!(values[1] is LabelAnchorKind))
            {
                Trace.TraceError("invalid LabelCorner value");
                return Binding.DoNothing;
            }

            // A null size stops the conversion without a trace message; its value is not used
            // beyond this check, since width and height arrive as their own values.
            if (values[2] == null)
                return Binding.DoNothing;

            // Width and height are logged when not doubles and the label is left where it is.
            if (!(values[3] is double))
            {
                Trace.TraceError("invalid Label Width value");
                return Binding.DoNothing;
            }

            if (!(values[4] is double))
            {
                Trace.TraceError("invalid Label Height value");
                return Binding.DoNothing;
            }

            var corner = (LabelAnchorKind) values[1];

            var width = (double) values[3];
            var height = (double) values[4];

            // With mode Hor, anchor 200 and width 60: TopLeft, Left and BottomLeft give 140, Top
            // and Bottom give 170, and any other kind keeps 200. With mode Ver, anchor 100 and
            // height 20: the three Bottom kinds give 80, Right and Left give 90, and the rest keep
            // 100.
            double offset = 0;
            if (mode == "Hor")
            {
                if (corner == LabelAnchorKind.TopLeft || corner == LabelAnchorKind.Left ||
                    corner == LabelAnchorKind.BottomLeft)
                    offset = width;

                if (corner == LabelAnchorKind.Top || corner == LabelAnchorKind.Bottom)
                    offset = width / 2;
            }

            if (mode == "Ver")
            {
                if (corner == LabelAnchorKind.BottomRight || corner == LabelAnchorKind.Bottom ||
                    corner == LabelAnchorKind.BottomLeft)
                    offset = height;

                if (corner == LabelAnchorKind.Right || corner == LabelAnchorKind.Left)
                    offset = height / 2;
            }

            return (double) values[0] - offset;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Convert reads no fields, so one shared instance can serve every binding.
        /// </summary>
        public static LabelPositionConverter Instance = new LabelPositionConverter();
    }
}
