using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converter used to convert tag strings into the localized value
    /// </summary>
    [DebuggerDisplay("Converter used to convert tag strings into the localized value")]
    public class LocalizeStringConverter : IValueConverter
    {
        /// <summary>Instance of converter.</summary>
        public static LocalizeStringConverter Instance = new();

        /// <summary>
        /// Convert conver tag to string
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetType">
        /// Type to convert to
        /// </param>
        /// <param name="parameter">
        /// parameter of converter
        /// </param>
        /// <param name="culture">
        /// culture in which parse values
        /// </param>
        /// <returns>
        /// localized string
        /// </returns>
        public object Convert(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Enums become a "TypeName_Member" key, e.g. a Status.Open value becomes
            // "Status_Open", and then take the string path below like any other tag.
            if (value is Enum)
            {
                string text = value.ToString();
                value = string.Format("{0}_{1}", value.GetType().Name, text);
            }

            // If we have attached resources is local tag table, convert them.
            if (value is string && !string.IsNullOrEmpty(value as string))
            {
                string tagString = value as string;

                // The parameter is appended straight onto the tag as a suffix, with no separator,
                // so the key looked up is tag plus parameter.
                if (parameter is string && !string.IsNullOrEmpty(value as string))
                {
                    tagString += parameter as string;
                }

                // Convert placeholder values back to their material representation e.g. '¶' => ', '
                tagString = tagString.Replace('¶'.ToString(), ", ");

                // First check if we have a DateTime string
                string[] splittedDateTimeString = tagString.GetSplittedDate();
                // Only a four-part split is treated as a date filter; any other count falls
                // through to the bool and plain-tag handling.
                if (splittedDateTimeString.Length == 4)
                {
                    if (splittedDateTimeString[0] == DateTimeExtensions.DateTimeCurrentDateIndicator)
                    {
                        // Parts 2 and 3 hold the shift amount and the shift kind. Enum.Parse
                        // throws if the kind name is not a member of DateTimeShiftKind, and it is
                        // parsed even when the shift is zero.
                        long hour = long.Parse(splittedDateTimeString[2], DateTimeExtensions.DateTimeCulture);
                        DateTimeShiftKind dateTimeShiftKind = (DateTimeShiftKind)Enum.Parse(
                            typeof(DateTimeShiftKind),
                            splittedDateTimeString[3]);
                        // A zero shift shows the plain current-date text, so the unit's singular
                        // or plural form is never needed.
                        if (hour == 0)
                        {
                            return LocalizationManager.Instance.LocalizeString("Filter_DateTime_CurrentDate", true, false, false);
                        }

                        // The shift text has two placeholders: {0} gets the raw hour count and {1}
                        // gets the unit text, which is picked from both the count and the kind.
                        return string.Format(
                            LocalizationManager.Instance.LocalizeString("Filter_DateTime_CurrentDateWithShift", true, false, false),
                            hour,
                            LocalizationManager.Instance.LocalizeString(
                                DateTimeExtensions.GetLocalizedShiftKindLocalizationKey(hour, dateTimeShiftKind),
                                true,
                                false,
                                false));
                    }

                    if (splittedDateTimeString[0] == DateTimeExtensions.DateTimeNoDateIndicator)
                    {
                        return LocalizationManager.Instance.LocalizeString(
                            "Filter_DateTime_NoDate",
                            true,
                            false,
                            false);
                    }

                    // Hmm, if the code reaches here, we really have some weird data in the configuration file
                    // But let’s just try our best
                    DateTime dateTime;
                    // The date is parsed with the fixed DateTimeExtensions culture but shown with
                    // the thread's short date pattern. If parsing fails, the tag goes on to the
                    // bool and plain-localization checks.
                    if (DateTime.TryParse(
                        splittedDateTimeString[0],
                        DateTimeExtensions.DateTimeCulture,
                        DateTimeStyles.None,
                        out dateTime))
                    {
                        return dateTime.ToString("d");
                    }
                }

                bool boolean;
                // Text that parses as a bool, such as "True" or "false", in any case, is shown as
                // the same localized yes/no text as a real bool.
                if (bool.TryParse(tagString, out boolean))
                {
                    if (!boolean)
                    {
                        return LocalizationManager.Instance.LocalizeString("PropertyGuard_ValueIsFalse", true, false, false);
                    }

                    return LocalizationManager.Instance.LocalizeString("PropertyGuard_ValueIsTrue", true, false, false);
                }

                // Default to a classic string localization
                return LocalizationManager.Instance.Localize(tagString, false, true, false) as string;
            }

            //If we have a bool convert, convert it
            if (value is bool)
            {
                if (!(bool)value)
                {
                    return LocalizationManager.Instance.LocalizeString("PropertyGuard_ValueIsFalse", true, false, false);
                }

                return LocalizationManager.Instance.LocalizeString("PropertyGuard_ValueIsTrue", true, false, false);
            }

            // If we have a datetime, convert it in the default search window date format
            if (value is DateTime)
            {
                // Unlike the date-filter branch, a DateTime value is formatted with the
                // localization manager's culture, not the binding culture.
                return ((DateTime)value).ToString(LocalizationManager.Instance.CurrentCulture);
            }

            //Return default object (can happen when not finding tag in the local tables)
            return value;
        }

        /// <summary>
        /// Convert string to conver tag
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetType">
        /// Type to convert to
        /// </param>
        /// <param name="parameter">
        /// parameter of converter
        /// </param>
        /// <param name="culture">
        /// culture in which parse values
        /// </param>
        /// <returns>
        /// not supoorted
        /// </returns>
        public object ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The converter is one-way; a two-way binding through it throws.
            throw new NotImplementedException();
        }
    }
}
