using System;
using System.Globalization;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Turns a UTC timestamp into a short local-time label for history lists, using a coarser form
    /// the further back the day lies. A null value gives an empty string.
    /// </summary>
    public static class DateTimeFormatService
    {
        public static string GetFormattedHistoryDate(DateTime? utcDateTime)
        {
            if (utcDateTime == null)
            {
                return string.Empty;
            }

            var nowDate = DateTime.Now;

            var localDate = utcDateTime.Value.ToLocalTime();

            if (nowDate.Date == localDate.Date)
            {
                return localDate.ToShortTimeString();
            }

            // The difference between the two dates at midnight is a whole number of days. With now
            // on the 10th, a value on the 9th gives one day ("yesterday"), the 5th gives five days
            // and a weekday name, and the 3rd gives seven days and a short date.
            var timespan = nowDate.Date.Subtract(localDate.Date);

            if (timespan == TimeSpan.FromDays(1))
            {
                return LocalizationManager.Instance.LocalizeString("ElementAccess_Yesterday", true, false, false);
            }

            if (timespan < TimeSpan.FromDays(7))
            {
                return DateTimeFormatInfo.CurrentInfo.GetDayName(localDate.DayOfWeek);

            }

            return localDate.ToShortDateString();
        }

        public static string GetFormattedHistoryDateWithTime(DateTime? utcDateTime)
        {
            if (utcDateTime == null)
            {
                return string.Empty;
            }

            var nowDate = DateTime.Now;

            var localDate = utcDateTime.Value.ToLocalTime();

            if (nowDate.Date == localDate.Date)
            {
                return localDate.ToShortTimeString();
            }

            return string.Format("{0}  {1}", localDate.ToShortDateString(), localDate.ToShortTimeString());
        }
    }
}
