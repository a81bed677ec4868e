/*
 * Reads one coordinate or size from a diagram Rectangle for a binding, and the converter parameter
 * chooses which: "Width", "Height", "X" or "Y". Any other value or parameter is logged and
 * answered with DependencyProperty.UnsetValue, which makes the binding use its fallback or default
 * value.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    class RectangleConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static readonly RectangleConverter Instance = new RectangleConverter();

        private RectangleConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Ixtevo.RiaFramework.RiaDiagram.Rectangle))
            {
                Trace.TraceError("invalid value");
                return DependencyProperty.UnsetValue;
            }

            Ixtevo.RiaFramework.RiaDiagram.Rectangle rectangle = value as Ixtevo.RiaFramework.RiaDiagram.Rectangle;

            // The comparisons are exact and case-sensitive, so "width" or a null parameter ends in
            // the error branch at the bottom.
            string parameterString = parameter as string;
            if (parameterString == "Width")
            {
                return rectangle.Width;
            }
            if (parameterString == "Height")
            {
                return rectangle.Height;
            }
            if (parameterString == "X")
            {
                return rectangle.X;
            }
            if (parameterString == "Y")
            {
                return rectangle.Y;
            }

            Trace.TraceError("invalid converter parameter");
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
