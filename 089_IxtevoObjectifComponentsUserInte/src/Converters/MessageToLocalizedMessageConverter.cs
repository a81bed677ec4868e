namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Converter used to translate object to localized message
    /// </summary>
    [DebuggerDisplay("Converter used to translate object to localized message")]
    public class MessageToLocalizedMessageConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>Instance of MessageToLocalizedMessageConverter.</summary>
        public static MessageToLocalizedMessageConverter Instance = new();

        /// <summary>
        /// Convert value to string
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetType">
        /// target type to convert to
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert in
        /// </param>
        /// <returns>
        /// The converted value
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertMessageToLocalizedString(value);
        }

        /// <summary>
        /// Convert error message to string
        /// </summary>
        /// <param name="value">error object to convert</param>
        /// <returns>the error message converted to string</returns>
        public static string? ConvertMessageToLocalizedString(object value)
        {
            // A string is used directly as a localization key; other types go to the error
            // formatters or ToString.
            if (value is string)
            {
                return LocalizationManager.Instance.LocalizeString(value as string, false, true, false);
            }

            // These type checks must come before the null check, which is reached only for values
            // that match none of the listed types.
            if (value is GeneralError)
            {
                return GeneralErrorToString(value);
            }

            if (value is MultiUserError)
            {
                return MultiUserErrorToString(value);
            }

            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        /// <summary>
        /// Convert back value
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetType">
        /// target type to convert to
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert in
        /// </param>
        /// <returns>
        /// The converted value
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Convert value to msg
        /// </summary>
        /// <param name="values">
        /// values to convert
        /// </param>
        /// <param name="targetType">
        /// targetType to convert to
        /// </param>
        /// <param name="parameter">
        /// parameter of converter
        /// </param>
        /// <param name="culture">
        /// culture to convert in
        /// </param>
        /// <returns>
        /// valuues in string
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Nulls, empty strings and values that are neither GeneralError nor string are
            // skipped. Each remaining value adds its text on a new line, so with no usable values
            // the result is an empty string.
            List<string> strings = new List<string>();

            foreach (object value in values)
            {
                if (value != null)
                {
                    if (value is GeneralError)
                    {
                        strings.Add(GeneralErrorToString(value));
                    }
                    else if (value is string)
                    {
                        string convertedValue = (string)value;

                        if (!string.IsNullOrEmpty(convertedValue))
                        {
                            // Unlike the single-value path, this calls Localize and casts with
                            // "as", so a non-string result adds a null entry, which Join writes as
                            // an empty line.
                            strings.Add(LocalizationManager.Instance.Localize(convertedValue, false, true, false) as string);
                        }
                    }
                }
            }

            return string.Join(System.Environment.NewLine, strings);
        }

        /// <summary>
        /// Convert back value
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetTypes">
        /// target type to convert to
        /// </param>
        /// <param name="parameter">
        /// converter parameter
        /// </param>
        /// <param name="culture">
        /// culture to convert in
        /// </param>
        /// <returns>
        /// The converted value
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Convert general error to string
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <returns>
        /// Value in string
        /// </returns>
        private static string GeneralErrorToString(object value)
        {
            List<string> strings = new List<string>();
            GeneralError generalErrorError = value as GeneralError;

            // Returns null for a non-GeneralError, which Join treats as an empty entry when it is
            // added as an inner error.
            if (generalErrorError == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(generalErrorError.Message))
            {
                // Message comes first, then Detail, then the inner chain, each separated by a
                // newline.
                strings.Add(LocalizationManager.Instance.Localize(generalErrorError.Message, false, true, false) as string);
            }

            if (!string.IsNullOrEmpty(generalErrorError.Detail))
            {
                strings.Add(LocalizationManager.Instance.Localize(generalErrorError.Detail, false, true, false) as string);
            }

            if (generalErrorError.InnerError != null)
            {
                // Inner errors recurse with no depth limit, so a chain that points back to itself
                // would not end.
                strings.Add(GeneralErrorToString(generalErrorError.InnerError));
            }

            return string.Join(System.Environment.NewLine, strings);
        }

        /// <summary>
        /// Convert multi user error to string
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <returns>
        /// Value in string
        /// </returns>
        private static string MultiUserErrorToString(object value)
        {
            List<string> strings = new List<string>();
            // A multi-user error has no Detail; only its Message and inner error are shown.
            MultiUserError generalErrorError = value as MultiUserError;

            if (generalErrorError == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(generalErrorError.Message))
            {
                strings.Add(LocalizationManager.Instance.Localize(generalErrorError.Message, false, true, false) as string);
            }

            if (generalErrorError.InnerError is not null)
            {
                // The inner error is formatted as a GeneralError; an inner value of another type
                // yields null here.
                strings.Add(GeneralErrorToString(generalErrorError.InnerError));
            }

            return string.Join(System.Environment.NewLine, strings);
        }
    }
}
