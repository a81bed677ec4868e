using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter for displaying units in the current user login language.
    /// </summary>
    public class NumberWithUnitToNumberWithLocalizedUnitConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance referenced from XAML; the converter keeps no state, so one instance
        /// serves every binding.
        /// </summary>
        public static NumberWithUnitToNumberWithLocalizedUnitConverter Instance = 
            new NumberWithUnitToNumberWithLocalizedUnitConverter();

       /// <summary>
       /// Converts the value with the Unit to the value with the localized Unit.
       /// </summary>
       /// <param name="value">The value (as a string containing a double/long number and a unit) e.g. "10 USD".</param>
       /// <param name="targetType">Not used.</param>
       /// <param name="parameter">A string to be used for localizing the unit e.g. Price.</param>
       /// <param name="culture">Not used.</param>
       /// <returns>A formatted string number of double/long with the localized unit.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sValue = value as string;
            var sUnit = parameter as string;
            if (string.IsNullOrEmpty(sValue) || string.IsNullOrEmpty(sUnit))
            {
                return value;
            }

            // Only the exact "number unit" form is converted; "10 USD" gives two parts, while a
            // double space or a unit with a space gives more and the input comes back unchanged.
            var stringParts = sValue.Split(' ');
            if (stringParts.Count() != 2)
            {
                return value;
            }

            // The abbreviation key wins over the full name; with parameter "Price" and value "10
            // USD" the keys are "Price_USD_Abbreviation", then "Price_USD".
            var localizationKeyAbbreviation = $"{sUnit}_{stringParts[1]}_Abbreviation";
            var localizationKey = $"{sUnit}_{stringParts[1]}";
            var localizedUnit = LocalizationManager.Instance.Localize(localizationKeyAbbreviation, false) as string;
            if (string.IsNullOrEmpty(localizedUnit))
            {
                localizedUnit = LocalizationManager.Instance.Localize(localizationKey, false) as string;
            }

            // With no translation for either key the raw text is shown rather than a bare number
            // with an untranslated unit.
            if (string.IsNullOrEmpty(localizedUnit))
            {
                return value;
            }

            double parsedDoubleValue;
            // The source number is parsed with the invariant culture and then written in the
            // current thread culture, so "1234.5" shows as "1234,50" under a comma-decimal
            // culture.
            if (double.TryParse(stringParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out parsedDoubleValue))
            {
                stringParts[0] = parsedDoubleValue.ToString("0.00", Thread.CurrentThread.CurrentCulture);
            }
            else
            {
                // Long parsing only runs when double parsing fails; a number that parses as
                // neither keeps its original text but still gets the localized unit.
                long parsedLongValue;
                if (long.TryParse(stringParts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out parsedLongValue))
                {
                    stringParts[0] = parsedLongValue.ToString(Thread.CurrentThread.CurrentCulture);
                }
            }

            return string.Format("{0} {1}", stringParts[0], localizedUnit);
        }

        /// <summary>
        /// Convert back is not implemented because this converter is only used for displaying strings.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
