/*
 * Formats a date-time, given as a DateTime or a parseable string, as short date plus short time in
 * the current thread's culture. When the bool in values[1] is true, the value is first treated as
 * UTC and shifted to the local zone. DateTime.MinValue stands for no value and is shown as an
 * empty string.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class DateTimeToStringConverter : IMultiValueConverter
  {
    public static DateTimeToStringConverter Instance = new DateTimeToStringConverter();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      if( values.Length != 2 )
      {
        return Binding.DoNothing;
      }

      DateTime dateTime;
      if( values[0] is string value1String )
      {
        // A failed parse leaves dateTime at default(DateTime), which is DateTime.MinValue, so
        // unparseable or empty text ends up as an empty string rather than an error.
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

      // A Local-kind value, such as a parsed string with a zone designator, is already local;
      // ConvertTime would throw for it, because the source zone given is UTC.
      if( (bool)values[1] && dateTime != DateTime.MinValue && dateTime.Kind != DateTimeKind.Local )
      {
        dateTime = TimeZoneInfo.ConvertTime( dateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local );
      }

      return dateTime == DateTime.MinValue
        ? string.Empty
        : dateTime.ToString( "g", Thread.CurrentThread.CurrentCulture );
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
