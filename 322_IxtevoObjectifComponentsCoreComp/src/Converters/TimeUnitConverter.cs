/*
 * Maps a TimeUnit value to its localized display text, using a table filled when the converter is
 * constructed. For the shared Instance that happens during type initialization. After that the
 * stored strings are returned as they are, whatever language is active later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class TimeUnitConverter : IValueConverter
    {
        public static TimeUnitConverter Instance = new TimeUnitConverter();
        /// <summary>
        /// The table holds eight units, Year through Tick. Looking up a TimeUnit outside them
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<TimeUnit, string> _timeUnits = new Dictionary<TimeUnit, string>
        {
            {TimeUnit.Year, LocalizationService.Localize("TimeUnit_Year")},
            {TimeUnit.Month, LocalizationService.Localize("TimeUnit_Month")},
            {TimeUnit.Week, LocalizationService.Localize("TimeUnit_Week")},
            {TimeUnit.Day, LocalizationService.Localize("TimeUnit_Day")},
            {TimeUnit.Hour, LocalizationService.Localize("TimeUnit_Hour")},
            {TimeUnit.Minute, LocalizationService.Localize("TimeUnit_Minute")},
            {TimeUnit.Second, LocalizationService.Localize("TimeUnit_Second")},
            {TimeUnit.Tick, LocalizationService.Localize("TimeUnit_Tick")}
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The unboxing cast throws InvalidCastException for a value of another type, such as a
            // string.
            TimeUnit timeUnit = (TimeUnit)value;
            return _timeUnits[timeUnit];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
