/*
 * Turns an enum array, or a long-to-string dictionary, into a dictionary of localized texts.
 * Entries named in a pipe-separated parameter are dropped. Both branches localize through
 * LocalizeStringConverter and keep each original key.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Data;

  public class EnumListToFilteredLocalizedEnumListConverter : IValueConverter
  {
    public static EnumListToFilteredLocalizedEnumListConverter Instance = new EnumListToFilteredLocalizedEnumListConverter();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any input other than these two shapes yields null rather than an empty dictionary.
      if (value == null || (!(value is Array) && !(value is Dictionary<long, string>)))
      {
        return null;
      }

      // For example, parameter "None|All" gives {"None","All"}, and empty pieces from "||" are
      // dropped; a null parameter filters nothing.
      var blacklistedValues = (parameter == null ? string.Empty : parameter.ToString()).Split(
      new[]
      {
        '|'
      },
      StringSplitOptions.RemoveEmptyEntries);

      if (value is Dictionary<long, string> valueAsDictionary)
      {
        var resultValueAsDictionary = new Dictionary<long, string>();
        foreach (var curValue in valueAsDictionary)
        {
          // The blacklist is checked against the dictionary's text value, not its numeric key,
          // with a case-sensitive match.
          if (!blacklistedValues.Contains(curValue.Value))
          {
            // The result is converted with ToString so this dictionary holds only strings, unlike
            // the enum branch, which stores the raw object.
            var localizedValue = LocalizeStringConverter.Instance.Convert(curValue.Value, typeof(string), null, culture)
                                                        .ToString();
            resultValueAsDictionary.Add(curValue.Key, localizedValue);
          }
        }

        return resultValueAsDictionary;
      }

      var valueAsArray = (Array)value;
      var result = new Dictionary<Enum, object>();
      foreach (Enum curValue in valueAsArray)
      {
        // Enum values are filtered by their ToString name.
        if (!blacklistedValues.Contains(curValue.ToString()))
        {
          var localizedValue = LocalizeStringConverter.Instance.Convert(curValue, typeof(string), null, culture);
          // An array repeating the same enum value makes Add throw.
          result.Add(curValue, localizedValue);
        }
      }

      return result;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
