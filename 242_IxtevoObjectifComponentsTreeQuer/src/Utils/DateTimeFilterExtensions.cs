/*
 * Turns a formatted filter date string into a DateTime by parsing it with
 * DateTimeExtensions.TryGetDateTimeObject and applying any shift it carries.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

internal static class DateTimeFilterExtensions
{
    /// <summary>
    /// Throws when parsing fails and returns null for the NoDate kind. Otherwise the shift is added
    /// in its unit, so a Shift of -1 with kind Day yields the parsed date minus one day. Month and
    /// Year shifts are cast to int, and any other shift kind leaves the date unchanged.
    /// </summary>
    public static DateTime? GetFilterDateTime(this string formattedDateTime)
    {
        if (!DateTimeExtensions.TryGetDateTimeObject(formattedDateTime, true, true, out var dateTimeObject))
        {
            throw new Exception("Filter date is not valid");
        }

        if (dateTimeObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
        {
            return null;
        }

        var dateTime = dateTimeObject.DateTime;
        if (dateTimeObject.Shift != 0)
        {
            switch (dateTimeObject.ShiftKind)
            {
                case DateTimeShiftKind.Hour:
                    dateTime = dateTimeObject.DateTime.AddHours(dateTimeObject.Shift);
                    break;
                case DateTimeShiftKind.Day:
                    dateTime = dateTimeObject.DateTime.AddDays(dateTimeObject.Shift);
                    break;
                case DateTimeShiftKind.Month:
                    dateTime = dateTimeObject.DateTime.AddMonths((int)dateTimeObject.Shift);
                    break;
                case DateTimeShiftKind.Year:
                    dateTime = dateTimeObject.DateTime.AddYears((int)dateTimeObject.Shift);
                    break;
            }
        }

        return dateTime;
    }
}
