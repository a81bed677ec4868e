/*
 * Turns a TimeUnit value into its localized display name for one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    class TimeUnitConverter : IValueConverter
    {
        public static TimeUnitConverter Instance = new TimeUnitConverter();
        /// <summary>
        /// Filled once per instance when the converter is constructed, so each label is localized
        /// at that point; the shared Instance holds the texts resolved when the class is first
        /// initialized.
        /// </summary>
        private readonly IDictionary<TimeUnit, string> _timeUnits = new Dictionary<TimeUnit, string>(){
            {TimeUnit.Year, LocalizationService.Localize("TimeUnit_Year")},     // year
            {TimeUnit.Month, LocalizationService.Localize("TimeUnit_Month")},   // month
            {TimeUnit.Week, LocalizationService.Localize("TimeUnit_Week")},     // week
            {TimeUnit.Day, LocalizationService.Localize("TimeUnit_Day")},       // day
            {TimeUnit.Hour, LocalizationService.Localize("TimeUnit_Hour")},     // hour
            {TimeUnit.Minute, LocalizationService.Localize("TimeUnit_Minute")}, // minute
            {TimeUnit.Second, LocalizationService.Localize("TimeUnit_Second")}, // second
            {TimeUnit.Tick, LocalizationService.Localize("TimeUnit_Tick")},     // tick
        };

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Null input yields null, which leaves the target empty, instead of reaching the
            // unboxing cast below.
            if (value == null) return null;
            // The cast throws InvalidCastException when value cannot be unboxed to TimeUnit, and
            // the lookup throws KeyNotFoundException for a TimeUnit value absent from the table.
            TimeUnit timeUnit = (TimeUnit)value;
            return _timeUnits[timeUnit];
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
