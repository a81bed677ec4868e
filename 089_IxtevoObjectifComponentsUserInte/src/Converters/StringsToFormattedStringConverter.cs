/*
 * Builds one string from a multi-binding. The first value is a composite format string, and the
 * remaining values fill its placeholders. Each remaining value can get its own format pattern from
 * a semicolon-separated ConverterParameter. At each step the code falls back to plainer output
 * instead of throwing.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Converter for data binding to concatenate several strings into a single string.
    /// The pattern used to concatenate the string values may be specified by
    /// setting the ConverterParameter, which has to be the regular pattern as it is
    /// expected by the string.Format method.
	/// </summary>
    public class StringsToFormattedStringConverter : IMultiValueConverter
    {
        public static StringsToFormattedStringConverter Instance = new StringsToFormattedStringConverter();
        #region public

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two values there is nothing to fill, and Binding.DoNothing leaves
            // the target unchanged.
            if (values.Count() < 2)
            {
                return Binding.DoNothing;
            }

            var formatString = values[0] as string;
            var stringValues = new List<string>();
            string[] patterns = null;
            var patternsString = parameter as string;
            if (!String.IsNullOrWhiteSpace(patternsString))
            {
                // Pattern i-1 applies to values[i]. For example, with parameter "{0:D2};" and
                // values "{0} - {1}", 3 and "x", the 3 becomes "03", the empty second pattern
                // leaves "x" as it is, and the result is "03 - x".
                patterns = patternsString.Split(new[] {';'});
            }

            for (int i = 1; i < values.Length; i++)
            {
                var val = values[i];
                if (val == DependencyProperty.UnsetValue || val == null)
                {
                    // The array passed in by the binding is overwritten here, so null and unset
                    // entries format as empty text.
                    values[i] = String.Empty;
                }
                
                string currPattern = null;
                if (patterns != null)
                {
                    currPattern = patterns.ElementAtOrDefault(i - 1);
                }
                
                string strVal;
                try
                {
                    strVal = !String.IsNullOrWhiteSpace(currPattern)
                                 ? String.Format(currPattern, values[i])
                                 : values[i].ToString();
                }
                catch
                {
                    // An invalid pattern falls back to the value's plain ToString text.
                    strVal = values[i].ToString();
                }

                stringValues.Add(strVal);
            }

            if (values[0] == null || string.IsNullOrEmpty(formatString))
            {
                // If the first value is missing, empty or not a string, the pieces are joined with
                // single spaces; for example, "a" and "b" give "a b".
                return string.Join(" ", stringValues);
            }

            try
            {
                return String.Format(formatString, stringValues.ToArray());
            }
            catch (Exception)
            {

            }
            // If the format string is malformed, it is returned without its placeholders filled.
            return formatString;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
