/*
 * Formats a date from a multi-binding as text, returning null for a missing value or an unset
 * DateTime. The second and third values may each be a CultureInfo, which replaces the binding
 * culture, or a bool, which asks for conversion from UTC to local time. When both slots carry the
 * same kind, the third one wins. A non-blank converter parameter is used as the format string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class NullableDateTimeToStringConverter : IMultiValueConverter
  {
    public static NullableDateTimeToStringConverter Instance =
        new NullableDateTimeToStringConverter();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values == null || values.Length == 0)
      {
        return null;
      }

      DateTime? date = values[0] as DateTime?;
      // An unset DateTime, equal to DateTime.MinValue, is treated like null.
      if (!date.HasValue || date.Value == new DateTime())
      {
        return null;
      }

      CultureInfo cultureToUse = culture;
      bool convertToLocal = false;

      if (values.Length >= 2)
      {
        object secondValue = values.ElementAtOrDefault(1);
        if (secondValue is CultureInfo)
        {
          cultureToUse = (CultureInfo)secondValue;
        }
        else if (secondValue is bool)
        {
          convertToLocal = (bool)secondValue;
        }
      }

      if (values.Length >= 3)
      {
        object thirdValue = values.ElementAtOrDefault(2);
        if (thirdValue is CultureInfo)
        {
          cultureToUse = (CultureInfo)thirdValue;
        }
        else if (thirdValue is bool)
        {
          convertToLocal = (bool)thirdValue;
        }

      }

      if (convertToLocal && date.HasValue)
      {
        try
        {
          // If the conversion throws, the exception is swallowed and the unconverted date is
          // formatted.
          date = TimeZoneInfo.ConvertTime(date.Value, TimeZoneInfo.Utc, TimeZoneInfo.Local);
        }
        catch { }
      }

      // For example, parameter "d" with a German culture in the second value gives the short date
      // in German order.
      string format = parameter as string;
      if (!string.IsNullOrWhiteSpace(format))
      {
        return date.Value.ToString(format, cultureToUse);
      }
      else
      {
        return date.Value.ToString(cultureToUse);
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
