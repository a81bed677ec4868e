/*
 * Picks the earlier or later of two DateTime values, returning the second argument when they are
 * equal. IsBetween is an inclusive range test whose bounds may come in either order, so
 * IsBetween(b, a, x) equals IsBetween(a, b, x).
 */
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    public static class DateTimeComparer
    {
        public static DateTime GetEarliestDate(DateTime dateTime1, DateTime dateTime2)
        {
            return dateTime1 < dateTime2 ? dateTime1 : dateTime2;
        }

        public static DateTime GetLatestDate(DateTime dateTime1, DateTime dateTime2)
        {
            return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
        }

        public static bool IsBetween(DateTime date1, DateTime date2, DateTime betweenDate)
        {
            return (date1 <= betweenDate && betweenDate <= date2) || (date2 <= betweenDate && betweenDate <= date1);
        }
    }
}
