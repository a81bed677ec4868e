using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon {
    /// <summary>
    /// The <see cref="UtcDateTimeExtensions"/> class represents a collection of convenient extensions to <see cref="DateTime"/> in order to make UTC<->Local time convertions easier and more readable.
    /// </summary>
    public static class UtcDateTimeExtensions
    {
        /// <summary>
        /// Converts the current <see cref="DateTime"/> from UTC Time to local time zone, using <see cref="TimeZoneInfo.Local"/> time context.
        /// </summary>
        /// <param name="utcTime">The source UTC <see cref="DateTime"/> instance</param>
        /// <returns>A <see cref="DateTime"/> instance converted to local time zone.</returns>
        public static DateTime ConvertUtcTimeToLocalTime(this DateTime utcTime)
        {
            // The offset is taken for utcTime itself read in local context, so near a
            // daylight-saving change it can differ by an hour from the offset at the true local
            // instant.
            return utcTime.ConvertUtcTimeToLocalTime(utcTime.GetTimeZoneUtcOffsetInMinutes());
        }

        /// <summary>
        /// Converts the current <see cref="DateTime"/> from UTC Time to local time zone, using the provided incremental offset time in minutes.
        /// </summary>
        /// <param name="utcTime">The source UTC <see cref="DateTime"/> instance</param>
        /// <param name="localTimeZoneOffsetInMinutes">The minutes to add to the UTC <see cref="DateTime"/> instance in order to convert to local time.</param>
        /// <returns>A <see cref="DateTime"/> instance converted to local time zone.</returns>
        public static DateTime ConvertUtcTimeToLocalTime(this DateTime utcTime, double localTimeZoneOffsetInMinutes)
        {
            // Plain addition; the result keeps the Kind of utcTime, so a Utc-kind value stays
            // marked Utc after the shift. With an offset of 120, 10:00 becomes 12:00.
            return utcTime.AddMinutes(localTimeZoneOffsetInMinutes);
        }

        /// <summary>
        /// Converts the current <see cref="DateTime"/> from UTC Time to local time zone, using the provided <see cref="TimeZoneInfo"/> as contextual information.
        /// </summary>
        /// <param name="utcTime">The source UTC <see cref="DateTime"/> instance</param>
        /// <param name="contextTimeZone">The <see cref="TimeZoneInfo"/> context used to detect the exact offset information.</param>
        /// <returns>A <see cref="DateTime"/> instance converted to local time zone.</returns>
        public static DateTime ConvertUtcTimeToLocalTime(this DateTime utcTime, TimeZoneInfo contextTimeZone)
        {
            // The offset is looked up for utcTime as given, not for the converted local value.
            var localTimeZoneOffsetInMinutes = utcTime.GetTimeZoneUtcOffsetInMinutes(contextTimeZone);
            return utcTime.AddMinutes(localTimeZoneOffsetInMinutes);
        }

        /// <summary>
        /// Gets the offset in minutes between the <see cref="DateTime"/> current instance in a localTime context and its correspondent UTC time.
        /// </summary>
        /// <param name="time">The <see cref="DateTime"/> source value.</param>
        /// <returns>The amount of minutes that needs to be added to <see cref="DateTime"/> current value on a DateTime.UTC format. </returns>
        public static double GetTimeZoneUtcOffsetInMinutes(this DateTime time)
        {
            return time.GetTimeZoneUtcOffsetInMinutes(TimeZoneInfo.Local);
        }

        /// <summary>
        /// Gets the offset in minutes between the <see cref="DateTime"/> current instance in a <see cref="TimeZoneInfo"/> context  and its correspondent UTC time.
        /// </summary>
        /// <param name="time">The <see cref="DateTime"/> source value.</param>
        /// <param name="contextTimeZone">The <see cref="TimeZoneInfo"/> context used to detect the exact offset information.</param>
        /// <returns>The amount of minutes that needs to be added to <see cref="DateTime"/> current value on a DateTime.UTC format. </returns>
        public static double GetTimeZoneUtcOffsetInMinutes(this DateTime time, TimeZoneInfo contextTimeZone)
        {
            // GetUtcOffset treats an Unspecified-kind value as being in contextTimeZone's own
            // time. A zone at UTC+05:30 gives 330 minutes, and zones west of UTC give negative
            // values.
            return contextTimeZone.GetUtcOffset(time).TotalMinutes;
        }

        /// <summary>
        /// Checks whether the provided <see cref="DateTime"/> can be requested a new reset request or not.
        /// </summary>
        /// <param name="lastResetRequestDateTime">The last reset request <see cref="DateTime"/></param>
        /// <param name="lastResetRequestDateTimeShiftInMinutes">Represents the amount of minutes that the <see cref="DateTime"/> should be shifted forward in order to allow another request reset per day.</param>
        /// <returns>Returns a boolean indicating if its OK to call a new <see cref="DateTime"/> reset.</returns>
        public static bool CanRequestReset(this DateTime? lastResetRequestDateTime, double lastResetRequestDateTimeShiftInMinutes = 0)
        {
            var utcNow = DateTime.UtcNow;
            return lastResetRequestDateTime.CanRequestReset(utcNow, lastResetRequestDateTimeShiftInMinutes);
        }

        /// <summary>
        /// Checks whether the provided <see cref="DateTime"/> can be requested a new reset request or not.
        /// </summary>
        /// <param name="lastResetRequestDateTime">The last reset request <see cref="DateTime"/></param>
        /// <param name="lastResetRequestDateTimeShiftInMinutes">Represents the amount of minutes that the <see cref="DateTime"/> should be shifted forward in order to allow another request reset per day.</param>
        /// <param name="utcDateTimeToCompare">Represents the UTC <see cref="DateTime"/> used as contextual information to indicate the current date time used.</param>
        /// <returns>Returns a boolean indicating if its OK to call a new <see cref="DateTime"/> reset.</returns>
        public static bool CanRequestReset(this DateTime? lastResetRequestDateTime, DateTime utcDateTimeToCompare, double lastResetRequestDateTimeShiftInMinutes = 0)
        {
            //Null means that the reset process has never been initiated, meaning that it's the first request.
            if (!lastResetRequestDateTime.HasValue)
            {
                // A null last request means no reset has been requested yet, so one is allowed.
                return true;
            }
            //If the current stored Date Time is older than the provided UTC, it means that we already newer reset requests in the past.
            if (lastResetRequestDateTime.Value < utcDateTimeToCompare)
            {
                // A strictly earlier last request is always allowed. When the shift is zero or
                // positive, this makes the shifted check below true whenever it is reached.
                return true;
            }

            //If the current stored Date Time is after the UTC date with the roll back shifting, it means that we've already completed the next reset process cycle.
            return (lastResetRequestDateTime.Value.AddMinutes(lastResetRequestDateTimeShiftInMinutes) < utcDateTimeToCompare);
        }

        /// <summary>
        /// Checks whether the provided executeResetLimitUtcDateTime UTC <see cref="DateTime"/> limit allows to execute the reset process or not.
        /// </summary>
        /// <param name="executeResetLimitUtcDateTime">The <see cref="DateTime"/> that represents the specific UTC time that is used to trigger the reset process.</param>
        /// <returns>Returns a boolean indicating if its OK to execute the reset process or not.</returns>
        public static bool CanExecuteReset(this DateTime? executeResetLimitUtcDateTime)
        {
            var utcNow = DateTime.UtcNow;
            return executeResetLimitUtcDateTime.CanExecuteReset(utcNow);
        }

        /// <summary>
        /// Checks whether the provided executeResetLimitUtcDateTime UTC <see cref="DateTime"/> limit allows to execute the reset process or not.
        /// </summary>
        /// <param name="executeResetLimitUtcDateTime">The <see cref="DateTime"/> that represents the specific UTC time that is used to trigger the reset process.</param>
        /// <param name="utcDateTimeToCompare">Represents the UTC <see cref="DateTime"/> used as contextual information to indicate the current date time used.</param>
        /// <returns>Returns a boolean indicating if its OK to execute the reset process or not.</returns>
        public static bool CanExecuteReset(this DateTime? executeResetLimitUtcDateTime, DateTime utcDateTimeToCompare)
        {
            //If the limit is not set by the configuration settings, then we don't perform the resetOccurrence.
            if (!executeResetLimitUtcDateTime.HasValue)
            {
                // A null limit always blocks the reset.
                return false;
            }
            // The comparison is strict, so when the compare time equals the limit the reset is
            // refused.
            return (utcDateTimeToCompare < executeResetLimitUtcDateTime.Value);
        }
    }
}
