namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converter used to chain conversions one after the other
    /// </summary>
    [DebuggerDisplay("Converter used to chain conversions one after the other")]
    public class CombiningConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>Instance of CombiningConverter.</summary>
        public static CombiningConverter Instance = new();

        /// <summary>
        /// Gets or sets Converter1
        /// </summary>
        public IValueConverter Converter1 { get; set; }

        /// <summary>
        /// Gets or sets MultiValueConverter1
        /// </summary>
        public IMultiValueConverter MultiValueConverter1 { get; set; }

        /// <summary>
        /// Gets or sets Converter2
        /// </summary>
        public IValueConverter Converter2 { get; set; }

        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="value">
        /// value to convert
        /// </param>
        /// <param name="targetType">
        /// target type
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert with
        /// </param>
        /// <returns>
        /// the converted value
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters must be set before use, since neither is checked for null. The same
            // targetType and parameter are passed to both steps, so the first converter gets the
            // final target type, not its own.
            object step1 = Converter1.Convert(value, targetType, parameter, culture);
            return Converter2.Convert(step1, targetType, parameter, culture);
        }

        /// <summary>
        /// Convert value back
        /// </summary>
        /// <param name="value">
        /// value to convert
        /// </param>
        /// <param name="targetType">
        /// target type
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert with
        /// </param>
        /// <returns>
        /// the converted value
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Steps run in reverse order, Converter2 then Converter1, so a two-way binding undoes
            // the forward chain correctly.
            object step1 = Converter2.ConvertBack(value, targetType, parameter, culture);
            return Converter1.ConvertBack(step1, targetType, parameter, culture);
        }

        /// <summary>
        /// Convert multiple values
        /// </summary>
        /// <param name="values">
        /// values to convert
        /// </param>
        /// <param name="targetType">
        /// target type
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert with
        /// </param>
        /// <returns>
        /// the converted value
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The multi-value path uses MultiValueConverter1 in place of Converter1; Converter2
            // must still be set.
            object step1 = MultiValueConverter1.Convert(values, targetType, parameter, culture);
            return Converter2.Convert(step1, targetType, parameter, culture);
        }

        /// <summary>
        /// Convert multiple values back
        /// </summary>
        /// <param name="value">
        /// value to convert
        /// </param>
        /// <param name="targetTypes">
        /// target type
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert with
        /// </param>
        /// <returns>
        /// the converted value
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Multi-binding back conversion is not supported and throws.
            throw new NotImplementedException();
        }
    }
}
