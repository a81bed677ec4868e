using System;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    /// <summary>
    /// Converts between values stored as text in the database and .NET values. Every parser here
    /// swallows format errors and returns a fallback instead of throwing.
    /// </summary>
    public static class DatabaseStringConversion
    {

        /// <summary>
        /// Database culture info
        /// </summary>
        private static readonly CultureInfo DatabaseCultureInfo = new CultureInfo("de-DE");

        /// <summary>
        /// Database time format info
        /// </summary>
        private static readonly DateTimeFormatInfo DatabaseDateInfo = DatabaseCultureInfo.DateTimeFormat;

        /// <summary>
        /// VB null date
        /// </summary>
        public static readonly DateTime VBNullDate = new DateTime(1899, 12, 30, 0, 0, 0 );        

        /// <summary>
        /// Converts a date string using the format "dd.MM.yyyy HH:mm:ss" to DateTime
        /// </summary>
        /// <param name="dateTimeString">date string to convert</param>
        /// <returns>Returns the converted DateTime</returns>
        public static DateTime StringToDate(string dateTimeString)
        {
            // DateTime.MinValue is returned for null, empty or badly formatted input, because the
            // catch below swallows the parse exception.
            DateTime dateTime = DateTime.MinValue;
            try
            {
                
                // The separators are escaped so they stay literal whatever the culture defines. A
                // parsed value on the VBNullDate day keeps only its time, moved onto the
                // DateTime.MinValue day.
                dateTime = VBDateTimeToDateTime(DateTime.ParseExact(dateTimeString, "dd\\.MM\\.yyyy HH\\:mm\\:ss", DatabaseDateInfo));
             }
            catch
            { }

            return dateTime;
        }

        /// <summary>
        /// Converts a string to double.
        /// </summary>
        /// <param name="sDouble">string to convert</param>
        /// <returns>The converted double.</returns>
        public static double StringToDouble(string sDouble)
        {
            // Null, empty and unparsable input all give 0, so a stored zero cannot be told apart
            // from a failed parse.
            double result = 0;
            try
            {
                if (string.IsNullOrEmpty(sDouble) == false)
                    result = Convert.ToDouble(sDouble, DatabaseNumberInfo());
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Returns the specific database number information
        /// </summary>
        /// <returns>A NumberFormatInfo object with the separators " , "</returns>
        public static NumberFormatInfo DatabaseNumberInfo()
        {
            // A new instance is built on every call because the separators are changed below.
            // Changing a shared culture's NumberFormat would either throw or affect every other
            // user of it.
            NumberFormatInfo format = new CultureInfo("de-DE").NumberFormat;

            // The decimal separator is "." and the group separator is ",", the reverse of the
            // de-DE defaults. For example, "1,234.5" parses to 1234.5.
            format.CurrencyDecimalSeparator = ".";
            format.CurrencyGroupSeparator = ",";
            format.NumberDecimalSeparator = ".";
            format.NumberGroupSeparator = ",";
            return format;
        }

        /// <summary>
        /// Converts a boolean string to boolean value
        /// </summary>
        /// <param name="sBoolean">string to convert</param>
        /// <returns>Returns the converted boolean value</returns>
        public static bool StringToBoolean(string sBoolean)
        {
            // Only the exact text "-1" is true, and anything else is false. A null argument throws
            // here, unlike the other parsers.
            return sBoolean.Equals("-1");
        }

        /// <summary>
        /// Converts a DateTime to a string using the format "dd.MM.yyyy HH:mm:ss".
        /// </summary>
        /// <param name="dateTime">DateTime to convert</param>
        /// <returns>Returns the converted string</returns>
        public static string DateToString(DateTime dateTime)
        {
            DateTime localDate = dateTime;

            // Values on the DateTime.MinValue day are treated as time-only. They are written on
            // the VBNullDate day, which reverses what StringToDate does when reading.
            if (IsMinDate(dateTime))
            {
                //VBTime
                localDate = CreateVbTime(dateTime.Hour, dateTime.Minute, dateTime.Second);
            }

            // The database format provider is passed, so the de-DE calendar is used, while the
            // separators stay literal.
            return localDate.ToString("dd\\.MM\\.yyyy HH\\:mm\\:ss", DatabaseDateInfo);
        }

        /// <summary>
        /// Convert a double to a string and cut it corresponding to special requirements
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>Returns the converted string</returns>
        public static string DoubleToString(double value)
        {
            // to get the "." instead the current dexadecimal character
            string result = String.Empty;
            try
            {                

                // Any text holding an exponent, such as "1E-05", is turned into an empty string
                // rather than being written.
                result = Convert.ToString(value, DatabaseNumberInfo());
                if (result.ToUpper().Contains("E"))
                    result = string.Empty;
                else
                {
                    // The text is cut to at most four digits after the separator, without
                    // rounding. For example, "3.14159" becomes "3.1415".
                    int index = result.IndexOf(DatabaseNumberInfo().NumberDecimalSeparator, 0);
                    if (index > 0 && (index + 5) < result.Length)
                        result = result.Substring(0, index + 5);
                }
            }
            catch
            { }
            return result;
        }


        /// <summary>
        /// convert VB Date to IS Date
        /// </summary>
        /// <param name="vbDate">VB Date</param>
        /// <returns>System.DateTime</returns>
        public static DateTime VBDateTimeToDateTime(DateTime vbDate)
        {
            // Only the date part is compared, so any time of day on the VBNullDate day matches.
            if (IsVbNullDate(vbDate))
            {
                // The hour, minute, second and millisecond are kept and the Kind is set to Local.
                // The original Kind is not kept.
                return new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, vbDate.Hour, vbDate.Minute, vbDate.Second, vbDate.Millisecond, DateTimeKind.Local);
            }

            return vbDate;
        }

        /// <summary>
        /// Creates a VbTime with specific hour, minutes and seconds
        /// </summary>
        /// <param name="hour">Houres</param>
        /// <param name="minute">Minutes</param>
        /// <param name="second">Seconds</param>
        /// <returns>Returns a new DateTime</returns>
        public static DateTime CreateVbTime(int hour, int minute, int second)
        {
            // The Kind is left Unspecified. Out-of-range hour, minute or second values throw
            // ArgumentOutOfRangeException.
            return new DateTime(VBNullDate.Year, VBNullDate.Month, VBNullDate.Day, hour, minute, second);
        }

        /// <summary>
        /// Checks if the date is the min date
        /// </summary>
        /// <param name="dateTime">The datetime which should be checked</param>
        /// <returns>Returns true if it's the min date</returns>
        private static bool IsMinDate(DateTime dateTime)
        {
            // The time of day is ignored, so 01.01.0001 at 10:30 still counts as a time-only
            // value.
            return (dateTime.Year == DateTime.MinValue.Year && dateTime.Month == DateTime.MinValue.Month && dateTime.Day == DateTime.MinValue.Day);
        }

        /// <summary>
        /// Checks if the datetime is VbNullDate
        /// </summary>
        /// <param name="vbDate">Datetime to check</param>
        /// <returns>Returns true if it's VbNullDate</returns>
        private static bool IsVbNullDate(DateTime vbDate)
        {
            return (vbDate.Year == VBNullDate.Year && vbDate.Month == VBNullDate.Month && vbDate.Day == VBNullDate.Day);
        }
    }
}
