/*
 * Turns a dictionary of enum numbers and names into one with localized names for display. The
 * converter parameter gives the enum name used as the key prefix. Input that is null, is not a
 * Dictionary<long, string>, or has no parameter is passed back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class EnumDictToLocalizedEnumDictConverter : IValueConverter
    {
        public static EnumDictToLocalizedEnumDictConverter Instance = new EnumDictToLocalizedEnumDictConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumName = parameter as string;
            if (value == null || !(value is Dictionary<long, string>) || string.IsNullOrEmpty(enumName)) return value;

            var newDictionary = new Dictionary<long, string>();

            foreach (var keyValuePair in value as IDictionary<long, string>)
            {
                // For enum name Status and value Open the key is Status_Open; when localization
                // gives null or empty, the original name is kept.
                var key = string.Format("{0}_{1}", enumName, keyValuePair.Value);
                var localized = LocalizationManager.Instance.Localize(key, true) as string;

                if (string.IsNullOrEmpty(localized))
                {
                    newDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                }
                else
                {
                    newDictionary.Add(keyValuePair.Key, localized);
                }
            }

            return newDictionary;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
