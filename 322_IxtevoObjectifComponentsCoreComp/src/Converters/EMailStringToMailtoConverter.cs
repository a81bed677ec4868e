/*
 * Prefixes a non-empty string with the mailto scheme so it can serve as a hyperlink target. Null,
 * empty strings and non-string values are returned as they came in, and conversion back is not
 * supported.
 */
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class EMailStringToMailtoConverter : IValueConverter
  {
    public static EMailStringToMailtoConverter Instance = new EMailStringToMailtoConverter();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var text = value as string;
      if (!string.IsNullOrEmpty(text))
      {
        return "mailto:" + text;
      }

      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
