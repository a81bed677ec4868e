/*
 * Builds a localization key by putting the converter parameter in front of the first binding
 * value, then resolves the key through LocalizationManager. Optional bool flags come from binding
 * positions 2 to 4. Position 1 is never read here.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    public class LocalizationMultiConverter : IMultiValueConverter
    {
        public static LocalizationMultiConverter Instance = new LocalizationMultiConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isThrowException = true;
            bool useDefaultLanguage = false;
            bool searchAllLanguage = false;

            if (values == null || values.Length < 1)
            {
                return null;
            }

            string valuesString = values[0] as string;
            if (string.IsNullOrEmpty(valuesString))
            {
                return null;
            }

            // A null parameter adds nothing to the key. For example, parameter "Menu_" with value
            // "Open" gives "Menu_Open", while no parameter gives just "Open".
            string key = (parameter as string) + valuesString;
            if (values.Length > 2)
            {
                // If a position is missing or its value is not a bool, the default is kept:
                // throwing on failure stays true, and the two language options stay false.
                isThrowException = (values[2] as bool?).GetValueOrDefault(isThrowException);
            }

            if (values.Length > 3)
            {
                useDefaultLanguage = (values[3] as bool?).GetValueOrDefault(useDefaultLanguage);
            }
            if (values.Length > 4)
            {
                searchAllLanguage = (values[4] as bool?).GetValueOrDefault(searchAllLanguage);
            }

            return LocalizationManager.Instance.Localize(key, isThrowException, useDefaultLanguage, searchAllLanguage);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
