using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Maps FormControlGroupBoxStyleKind to Style resources
    /// </summary>
    public class FormControlGroupBoxStyleToStyleConverter : IValueConverter
    {
        /// <summary>
        /// The styles are looked up once for the whole application, so resources added or replaced
        /// later are not picked up.
        /// </summary>
        private static readonly Style GroupBoxStyle;
        private static readonly Style OpenGroupBoxStyle;

        /// <summary>
        /// Singleton instance defined for XAML consumption
        /// </summary>
        public static readonly FormControlGroupBoxStyleToStyleConverter Instance = new FormControlGroupBoxStyleToStyleConverter();

        /// <summary>
        /// Constructor
        /// </summary>
        static FormControlGroupBoxStyleToStyleConverter()
        {
            // Needs Application.Current to exist when the type is first used, which happens as
            // soon as Instance is touched.
            object? rawStyle = Application.Current.TryFindResource("FormControlGroupBoxStyle");
            // A missing resource falls back to an empty style so that Convert never returns null.
            GroupBoxStyle = rawStyle is Style ? (Style)rawStyle : new Style();

            object? rawOpenStyle = Application.Current.TryFindResource("FormControlOpenGroupBoxStyle");
            OpenGroupBoxStyle = rawOpenStyle is Style ? (Style)rawOpenStyle : new Style();
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is FormControlGroupBoxStyleKind styleKind))
            {
                return Binding.DoNothing;
            }

            switch (styleKind)
            {
                case FormControlGroupBoxStyleKind.Classic:
                    return GroupBoxStyle;

                case FormControlGroupBoxStyleKind.Modern:
                    return OpenGroupBoxStyle;

                default:
                    // New style kinds must be added here, otherwise the binding throws.
                    throw new ArgumentOutOfRangeException($"Unknown FormControlGroupBoxStyleKind: {styleKind}", nameof(value));
            }
        }

        /// <summary>
        /// ConvertBack method
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>        
        public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
