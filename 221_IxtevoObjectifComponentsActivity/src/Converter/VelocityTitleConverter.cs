/*
 * Formats a long velocity into a localized series title; any other value passes through unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class VelocityTitleConverter : IValueConverter
    {
        public static VelocityTitleConverter Instance = new VelocityTitleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed long matches, so an int or double velocity is returned as is.
            if (!(value is long))
            {
                return value;
            }

            long velocity = (long)value;

            // The localized string is used as a format pattern with the velocity as argument {0}.
            return string.Format(LocalizationService.Localize("AgileEarnedValuePane_SeriesTitle_Velocity"), velocity);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
