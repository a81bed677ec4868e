/*
 * Turns a TimeUnit into its localized label for chart display. The converter uses a table of eight
 * localized strings that is built once for each converter instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class TimeUnitChartLabelConverter : IValueConverter
    {
        public static TimeUnitChartLabelConverter Instance = new TimeUnitChartLabelConverter();

        /// <summary>
        /// The labels are localized when the instance is constructed, which for the shared Instance
        /// happens during static initialization. The stored strings therefore keep the language
        /// active at that moment.
        /// </summary>
        private readonly IDictionary<TimeUnit, string> _timeUnits = new Dictionary<TimeUnit, string>
        {
            { TimeUnit.Year, LocalizationService.Localize("TimeUnit_Year") },
            { TimeUnit.Month, LocalizationService.Localize("TimeUnit_Month") },
            { TimeUnit.Week, LocalizationService.Localize("TimeUnit_Week") },
            { TimeUnit.Day, LocalizationService.Localize("TimeUnit_Day") },
            { TimeUnit.Hour, LocalizationService.Localize("TimeUnit_Hour") },
            { TimeUnit.Minute, LocalizationService.Localize("TimeUnit_Minute") },
            { TimeUnit.Second, LocalizationService.Localize("TimeUnit_Second") },
            { TimeUnit.Tick, LocalizationService.Localize("TimeUnit_Tick") },
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The unboxing cast throws for a value that is not a TimeUnit. The indexer throws
            // KeyNotFoundException for any unit missing from the table.
            var val = (TimeUnit)value;
            return _timeUnits[val];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
