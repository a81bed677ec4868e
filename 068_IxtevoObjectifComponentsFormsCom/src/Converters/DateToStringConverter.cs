/*
 * Follows the same flow as the date-time converter but formats with "d", the short date pattern of
 * the current thread's culture, so any time part is dropped after the optional UTC-to-local shift.
 */
using System;
using System.Threading;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class DateToStringConverter : IMultiValueConverter
  {
    public static DateToStringConverter Instance = new DateToStringConverter();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      if( values.Length != 2 )
      {
        return Binding.DoNothing;
      }

      DateTime dateTime;
      if( values[0] is string value1String )
      {
        // An unparseable string leaves dateTime at DateTime.MinValue, which the return turns into
        // an empty string.
        DateTime.TryParse( value1String, out dateTime );
      }
      else if( values[0] is DateTime v1 )
      {
        dateTime = v1;
      }
      else
      {
        return Binding.DoNothing;
      }

      if( !( values[1] is bool ) )
      {
        return Binding.DoNothing;
      }

      // The shift can move the shown date: a UTC or unspecified 23:30 shown in a UTC+1 zone
      // becomes 00:30 on the next day. Local-kind values are not converted.
      if( (bool)values[1] && dateTime != DateTime.MinValue && dateTime.Kind != DateTimeKind.Local )
      {
        dateTime = TimeZoneInfo.ConvertTime( dateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local );
      }

      return dateTime == DateTime.MinValue
        ? string.Empty
        : dateTime.ToString( "d", Thread.CurrentThread.CurrentCulture );
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
