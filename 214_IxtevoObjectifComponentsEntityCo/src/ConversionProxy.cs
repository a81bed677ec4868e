/*
 * Parses date strings in the fixed day.month.year hour:minute:second pattern using German culture
 * settings, and maps the ORM's 1899-12-30 null date onto the date part of DateTime.MinValue while
 * keeping the time of day. StringToDate passes each parsed value through VBDateTimeToDateTime. Any
 * parse failure, including a null input, is swallowed and the caller gets DateTime.MinValue back.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Globalization;

    // This proxies a specific conversion method for each Entity.
    // To avoid command overload in code, the Proxy returns default values if conversion fails.
    internal class ConversionProxy
    {
        internal static DateTime StringToDate(string dateTimeString)
        {
            var result = DateTime.MinValue;

            try
            {
                result = VBDateTimeToDateTime(DateTime.ParseExact(dateTimeString, "dd\\.MM\\.yyyy HH\\:mm\\:ss", DatabaseDateInfo));
            }
            catch
            {
            }

            return result;
        }

        public static DateTime VBDateTimeToDateTime(DateTime vbDate)
        {
            if (!IsVbNullDate(vbDate))
            {
                return vbDate;
            }

            var dataTypeNullValue = DateTime.MinValue;

            // Example: a parsed 30.12.1899 14:05:00 becomes 01.01.0001 14:05:00 with Kind Local.
            // Any other date is returned above unchanged and keeps its own Kind.
            return new DateTime(
                dataTypeNullValue.Year,
                dataTypeNullValue.Month,
                dataTypeNullValue.Day,
                vbDate.Hour,
                vbDate.Minute,
                vbDate.Second,
                vbDate.Millisecond,
                DateTimeKind.Local);
        }

        private static bool IsVbNullDate(DateTime vbDate)
        {
            return vbDate.Year == VBNullDate.Year && vbDate.Month == VBNullDate.Month && vbDate.Day == VBNullDate.Day;
        }

        private static readonly CultureInfo DatabaseCultureInfo = new CultureInfo("de-DE");
        /// <summary>
        /// Reads from DatabaseCultureInfo, so it must stay declared below it, because static field
        /// initializers run in text order.
        /// </summary>
        private static readonly DateTimeFormatInfo DatabaseDateInfo = DatabaseCultureInfo.DateTimeFormat;

        // in the ORM VB.NET implementation, this null DateTime was used:
        public static readonly DateTime VBNullDate = new DateTime(1899, 12, 30, 0, 0, 0);
    }
}
