/*
 * Produces a numeric format string for chart labels, not a formatted value. The base pattern shows
 * whole numbers with group separators, and a unit suffix is added for hours and days.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class TimeUnitConverter : IValueConverter
    {
        public static TimeUnitConverter Instance = new TimeUnitConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "#,0" pattern rounds to a whole number and groups digits, so 1234.6 shows as
            // "1,235" in an English culture.
            var format = "{0:#,0}";

            if (value is TimeUnit)
            {
                string unitSuffix = null;
                // Hour gives "{0:#,0} h" and Day gives "{0:#,0} PT". Other units, and values that
                // are not a TimeUnit (null included), keep the plain pattern.
                switch ((TimeUnit)value)
                {
                    case TimeUnit.Hour:
                        unitSuffix = "h";
                        break;
                    case TimeUnit.Day:
                        unitSuffix = "PT";
                        break;
                    default:
                        break;
                }

                if (!string.IsNullOrWhiteSpace(unitSuffix))
                {
                    format = string.Format("{0} {1}", format, unitSuffix);
                }
            }

            return format;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
