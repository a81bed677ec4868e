/*
 * Turns a time-unit value into localized display text for one-way WPF bindings. Enums and
 * parseable names build a "TimeUnit_" key from the member name, and a boxed long is mapped by a
 * fixed switch to a key. The key is then looked up through LocalizationManager.Instance. Anything
 * else yields an empty string, and converting back throws.
 */
using System;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class DurationUnitToStringConverter : IValueConverter
    {
        public static DurationUnitToStringConverter Instance = new DurationUnitToStringConverter();

        #region public

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any enum type matches here, not only TimeUnit, so the key uses that enum's member
            // name; for example, DayOfWeek.Monday looks up "TimeUnit_Monday".
            if (value is Enum)
            {
                return LocalizationManager.Instance.Localize(string.Format("TimeUnit_{0}", value));
            }

            TimeUnit timeUnit;
            // A numeric string such as "2" also parses. ToString then gives the name of the member
            // with that value, or the number itself if no member has it.
            if (value is string && Enum.TryParse(value as string, out timeUnit))
            {
                return LocalizationManager.Instance.Localize(string.Format("TimeUnit_{0}",
                                                                    timeUnit.ToString()));
            }

            // Only a boxed long reaches the switch, so an int 2 fails this test and falls through
            // to the empty string.
            if (value is long)
            {
                long val = (long)value;
                switch (val)
                {
                    case 0:
                        return LocalizationManager.Instance.Localize("TimeUnit_Day");
                    case 1:
                        return LocalizationManager.Instance.Localize("TimeUnit_Hour");
                    case 2:
                        return LocalizationManager.Instance.Localize("TimeUnit_Minute");
                    case 3:
                        return LocalizationManager.Instance.Localize("TimeUnit_Second");
                    case 4:
                        return LocalizationManager.Instance.Localize("TimeUnit_Week");
                    case 5:
                        return LocalizationManager.Instance.Localize("TimeUnit_Month");
                    case 6:
                        return LocalizationManager.Instance.Localize("TimeUnit_Year");
                    case 7:
                        return LocalizationManager.Instance.Localize("TimeUnit_Tick");
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
