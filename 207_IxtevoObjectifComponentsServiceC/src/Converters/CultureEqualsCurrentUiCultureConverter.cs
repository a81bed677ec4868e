/*
 * Multi-value converter that yields true only when the first two bound values are cultures with
 * equal IETF language tags; one shared static Instance serves all bindings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.Converters
{
    public class CultureEqualsCurrentUiCultureConverter : IMultiValueConverter
    {
        public static CultureEqualsCurrentUiCultureConverter Instance = new CultureEqualsCurrentUiCultureConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var p0 = values.ElementAtOrDefault(0) as CultureInfo;
            var p1 = values.ElementAtOrDefault(1) as CultureInfo;

            // Fewer than two bound values, or a value that isn't a CultureInfo, gives false rather
            // than an error.
            if (p0 == null || p1 == null) return false;
            return p0.IetfLanguageTag == p1.IetfLanguageTag;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
