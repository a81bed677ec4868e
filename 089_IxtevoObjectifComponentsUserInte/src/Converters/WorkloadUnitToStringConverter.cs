/*
 * Turns a workload unit into localized display text for one-way WPF bindings. An enum or a
 * parseable name builds a "WorkloadUnit_" key from the member name. Other strings are read as a
 * number, and a long is mapped by a fixed switch to one of five keys. A string that is neither a
 * name nor a number reports an error through ErrorProvider and falls back to 0.
 */
using System;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class WorkloadUnitToStringConverter : IValueConverter
    {
        public static WorkloadUnitToStringConverter Instance = new WorkloadUnitToStringConverter();

        #region public

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any enum type matches here, not only WorkloadUnit, and its member name goes into the
            // key.
            if (value is Enum)
            {
                return LocalizationManager.Instance.Localize(string.Format("WorkloadUnit_{0}", value));
            }

            if (value is string)
            {
                WorkloadUnit wlUnit;
                if (Enum.TryParse(value as string, out wlUnit))
                {
                    return LocalizationManager.Instance.Localize(string.Format("WorkloadUnit_{0}",
                                                                   wlUnit.ToString()));
                }

                long valueLong;
                // For example, "abc" adds the error, becomes 0 and shows the WorkloadUnit_ManDays
                // text.
                if (!long.TryParse(value.ToString(), out valueLong))
                {
                    ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|WorkloadUnitToStringConverter_Exceptions_CannotConvertInputValue", null));
                    valueLong = 0;
                }
                // Boxing the parsed number as a long lets it reach the switch below.
                value = valueLong;
            }

            if (value is long)
            {
                long val = (long)value;
                // Values outside 0 to 4, and boxed ints, fall through to an empty string.
                switch (val)
                {
                    case 0:
                        return LocalizationManager.Instance.Localize("WorkloadUnit_ManDays");
                    case 1:
                        return LocalizationManager.Instance.Localize("WorkloadUnit_ManWeeks");
                    case 2:
                        return LocalizationManager.Instance.Localize("WorkloadUnit_ManMonths");
                    case 3:
                        return LocalizationManager.Instance.Localize("WorkloadUnit_ManYears");
                    case 4:
                        return LocalizationManager.Instance.Localize("WorkloadUnit_ManHours");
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
