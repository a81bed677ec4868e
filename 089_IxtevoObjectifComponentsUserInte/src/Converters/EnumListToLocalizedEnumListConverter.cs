/*
 * Turns a set of enum values, or a long-to-string dictionary, into a dictionary whose values are
 * text from LocalizeStringConverter.Instance, so a list can show readable names and keep the
 * original keys. A Dictionary<long, string> keeps its long keys and localizes each string. An
 * array or other sequence of enums becomes a Dictionary<Enum, object> keyed by each enum value.
 * The parameter and culture are passed to the localizer unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class EnumListToLocalizedEnumListConverter : IValueConverter
    {
        public static EnumListToLocalizedEnumListConverter Instance = new EnumListToLocalizedEnumListConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Arrays and dictionaries are both IEnumerable, so this guard only turns away values
            // that are not sequences. A string is IEnumerable too and gets past it.
            if (value == null || (!(value is Array) && !(value is Dictionary<long, string>) && !(value is IEnumerable)))
            {
                return null;
            }

            // The dictionary check has to come first because a Dictionary is also IEnumerable and
            // would otherwise reach the enum branch below.
            var myDictionary = value as Dictionary<long, string>;
            if (myDictionary != null)
            {
                var localizedDictionary = new Dictionary<long, string>();
                foreach (var item in myDictionary)
                {
                    // ToString() makes these values strings, while the enum branches store the
                    // localizer's object result as it is.
                    var convertedValue = LocalizeStringConverter.Instance.Convert(item.Value, typeof(string), parameter, culture).ToString();

                    localizedDictionary.Add(item.Key, convertedValue);
                }

                return localizedDictionary;
            }

            var arrayValue = value as Array;
            if (arrayValue != null)
            {
                IDictionary<Enum, object> dictionary = new Dictionary<Enum, object>();
                // Every element must be an enum value, or the foreach cast throws. Dictionary.Add
                // throws on a repeated value, so the source must not hold duplicates.
                foreach (Enum item in arrayValue)
                {
                    var convertedValue = LocalizeStringConverter.Instance.Convert(item, typeof(string), parameter, culture);

                    dictionary.Add(item, convertedValue);
                }

                return dictionary;
            }

            var enumerableValue = value as IEnumerable;
            if (enumerableValue != null)
            {
                IDictionary<Enum, object> dictionary = new Dictionary<Enum, object>();
                foreach (Enum item in enumerableValue)
                {
                    var convertedValue = LocalizeStringConverter.Instance.Convert(item, typeof(string), parameter, culture);

                    dictionary.Add(item, convertedValue);
                }

                return dictionary;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
