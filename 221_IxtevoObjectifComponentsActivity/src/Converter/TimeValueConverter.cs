/*
 * Converts between a minute count and an hours:minutes text for an editable binding. Convert
 * formats minutes as hh:mm; ConvertBack parses several typed forms back into minutes and returns 0
 * for input it cannot read.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using UtilsComponent.Conversion;

    class TimeValueConverter : IValueConverter
    {
        public static TimeValueConverter Instance = new TimeValueConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertToDisplayValue(value);
        }

        public string ConvertToDisplayValue(object value)
        {
            double minutes;
            // Parses the value's text with the current culture; null or unparseable input gives an
            // empty string.
            if (value != null && double.TryParse(value.ToString(), out minutes))
            {
                double hours = minutes / 60.0;
                // Truncates rather than rounds: 135 gives 2.25 hours and "02:15", and 90.7 gives
                // "01:30".
                return string.Format("{0:D2}:{1:D2}", (int)hours, (int)(minutes - (int)hours * 60));
            }

            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertFromDisplayValue(value.ToString());
        }

        public double ConvertFromDisplayValue(string enteredString)
        {
            try
            {
                // Comma becomes a decimal point and semicolon a colon, so "1,5" reads as 1.5 hours
                // and "1;30" as 1:30.
                enteredString = enteredString.Replace(",", ".");
                enteredString = enteredString.Replace(";", ":");

                double hours = 0;
                int minutes = 0;
                double result = 0;

                if (enteredString.Any(x => x == '-'))
                {
                    // The outer handler catches this, so any input containing a minus sign
                    // converts to 0.
                    throw new FormatException("Negative values are not allowed.");
                }

                try
                {
                    if (enteredString.Contains("."))
                    {
                        // A decimal point means decimal hours and is checked before the colon
                        // form: "1.5" gives 90 minutes.
                        hours = DatabaseStringConversion.StringToDouble(enteredString);
                    }
                    else if (enteredString.Contains(":"))
                    {
                        var parts = enteredString.Split(':');
                        if (parts.Length >= 2)
                        {
                            hours = DatabaseStringConversion.StringToDouble(parts[0]);
                            // Only the first two parts count, and unparseable minutes stay 0, so
                            // "2:xx" gives 120. Minutes are not capped at 59.
                            int.TryParse(parts[1], out minutes);
                        }
                    }
                    else // < Hours>
                    {
                        if (enteredString.Length <= 2)
                        {
                            // One or two characters are whole hours: "8" gives 480, while empty or
                            // non-numeric text leaves 0.
                            double.TryParse(enteredString, out hours);
                        }
                        else // HoursMinutes
                        {
                            if (enteredString.Length >= 4)
                            {
                                // Extra digits are dropped: "12345" becomes "1234", which is 12
                                // hours 34 minutes, or 754.
                                enteredString = enteredString.Substring(0, 4);
                            }
                            else
                            {
                                // Three digits get a leading zero: "130" becomes "0130", which is
                                // 90 minutes.
                                enteredString = enteredString.PadLeft(4, '0');
                            }
                            hours = int.Parse(enteredString.Substring(0, enteredString.Length - 2));
                            minutes = int.Parse(enteredString.Substring(enteredString.Length - 2));
                        }
                    }
                    result = hours * 60 + minutes;
                }
                catch (Exception)
                {
                    // int.Parse failures such as "12ab" land here and yield 0.
                    result = 0;
                }
                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
