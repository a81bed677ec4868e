/*
 * Multi-value WPF converter that reports whether the culture in the first bound value is the
 * current UI culture given as the second. It compares IETF language tags, so two distinct
 * CultureInfo objects for "en-US" still match, and it yields false when either value is not a
 * CultureInfo.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Converters
{
    public class CultureEqualsCurrentUiCultureConverter : IMultiValueConverter
    {
        public static CultureEqualsCurrentUiCultureConverter Instance = new CultureEqualsCurrentUiCultureConverter();

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            var thisCulture = values[0] as CultureInfo;
            if (thisCulture == null)
            {
                return false;
            }

            var currentUICulture = values[1] as CultureInfo;
            if (currentUICulture == null)
            {
                return false;
            }

            return thisCulture.IetfLanguageTag == currentUICulture.IetfLanguageTag;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way use is supported, so binding back from the target throws.
            throw new NotSupportedException();
        }
    }
}
