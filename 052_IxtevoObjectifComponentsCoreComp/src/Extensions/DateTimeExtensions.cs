using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Extension class which handles <see cref="DateTime"/> parsing
  /// </summary>
  public static class DateTimeExtensions
  {
    /// <summary>
    /// The date time splitter
    /// </summary>
    public static readonly char DateTimeSplitter = '|';

    /// <summary>
    /// The date time style to be used within this extension
    /// </summary>
    public static readonly DateTimeStyles DateTimeStyles = DateTimeStyles.None;

    /// <summary>
    /// The date time which will be used within this extension
    /// </summary>
    public static readonly CultureInfo DateTimeCulture = new CultureInfo("de-DE");

    /// <summary>
    /// The definition of allowed CultureInfos.
    /// </summary>
    public static readonly IList<CultureInfo> DateTimeCultures = new List<CultureInfo>
    {
      new CultureInfo("de-DE"),
      new CultureInfo("en-US")
    };

    /// <summary>
    /// The identifier denoting a current date
    /// </summary>
    public static readonly string DateTimeCurrentDateIndicator = "now";

    /// <summary>
    /// The identifier denoting a date with null
    /// </summary>
    public static readonly string DateTimeNoDateIndicator = "noDate";

    /// <summary>
    /// Gets a splitted date from a formatted date
    /// </summary>
    /// <param name="dateAsString">The formatted date as string</param>
    /// <returns>The splitted date</returns>
    public static string[] GetSplittedDate(this string dateAsString)
    {
      // Blank input gives a single empty segment, so callers always see at least one element and
      // take the "now" path.
      return string.IsNullOrWhiteSpace(dateAsString) ? new[] { string.Empty } : dateAsString.Split(DateTimeSplitter);
    }

    /// <summary>
    /// Sets a formatted date from a <see cref="DateTime"/>
    /// </summary>
    /// <param name="filterDateRestrictionKind">The filter date restriction kind</param>
    /// <param name="date">The date as <see cref="DateTime"/></param>
    /// <param name="dateShift">The date shift</param>
    /// <param name="shiftKind">The shift kind</param>
    /// <returns>A formatted date as string</returns>
    public static string GetFormattedDate(FilterDateRestrictionKind filterDateRestrictionKind, DateTime date, long dateShift, DateTimeShiftKind shiftKind)
    {
      switch (filterDateRestrictionKind)
      {
        case FilterDateRestrictionKind.CurrentDate:
          // The result has four segments: indicator, empty, shift, kind. For example, a shift of
          // -3 in days gives "now||-3|Day".
          return string.Format("{1}{0}{2}{0}{3}{0}{4}", DateTimeSplitter, DateTimeCurrentDateIndicator, string.Empty, dateShift, shiftKind);
        case FilterDateRestrictionKind.NoDate:
          // The date argument is ignored here, and the shift is fixed at 0 days.
          return string.Format("{1}{0}{2}{0}{3}{0}{4}", DateTimeSplitter, DateTimeNoDateIndicator, string.Empty, 0, DateTimeShiftKind.Day);
        default:
          // The date is written in short de-DE format, for example "31.12.2020||0|Day". The parser
          // reads a four-segment date with DateTimeCulture only.
          return string.Format("{1}{0}{2}{0}{3}{0}{4}", DateTimeSplitter, date.ToString("d", DateTimeCulture), string.Empty, 0, DateTimeShiftKind.Day);
      }
    }

    /// <summary>
    /// Tries to parse a compatible <see cref="DateTime"/> from a given <see cref="string"/>
    /// </summary>
    /// <param name="dateAsString">The formatted date as string</param>
    /// <param name="onlyWithInvariantCulture">pec if only the culture with invariant ist needed to be chekced or false if all cultures shouls be checked</param>
    /// <param name="dateTime">The resulting datetime</param>
    /// <returns>True on success, false on error</returns>
    public static bool TryParseCompatibleDate(string dateAsString, bool onlyWithInvariantCulture, out DateTime dateTime)
    {
      // The invariant culture is always tried first. Only on failure, and only when allowed, are
      // de-DE and then en-US tried in list order.
      if (DateTime.TryParse(dateAsString, CultureInfo.InvariantCulture, DateTimeStyles, out dateTime))
      {
        return true;
      }

      if (onlyWithInvariantCulture)
      {
        return false;
      }

      foreach (var culture in DateTimeCultures)
      {
        // An ambiguous text such as "01.02.2020" is taken by the first culture in the list that
        // parses it.
        if (DateTime.TryParse(dateAsString, culture, DateTimeStyles, out dateTime))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Tries to get a <see cref="DateTimeObject"/> from a given formatted <see cref="DateTime"/>
    /// </summary>
    /// <param name="dateAsString">The formatted date as string</param>
    /// <param name="onlyWithInvariantCulture">Used if only one culture info should be used</param>
    /// <param name="failOnDateWithNotValidFormat">False: When the format was wrong Date was used as current date, otherewise false</param>
    /// <param name="dateTimeObject">The resulting <see cref="DateTimeObject"/></param>
    /// <returns>True on success, false on error</returns>
    public static bool TryGetDateTimeObject(string dateAsString, bool onlyWithInvariantCulture, bool failOnDateWithNotValidFormat, out DateTimeObject dateTimeObject)
    {
      // Preset to "now" with shift 0, so every early return that changes nothing yields the
      // current time.
      dateTimeObject = new DateTimeObject
      {
        DateTime = DateTime.Now,
        FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate
      };

      DateTime temp;
      var splits = GetSplittedDate(dateAsString);
      if (splits.Length != 4)
      {
        // Old single-value format. Blank text is treated as now here, so the blank check in the
        // next test can never be reached.
        if (string.IsNullOrWhiteSpace(splits[0]) || DateTimeCurrentDateIndicator.Equals(splits[0], StringComparison.InvariantCultureIgnoreCase))
        {
          return true;
        }

        if (string.IsNullOrWhiteSpace(splits[0]) || DateTimeNoDateIndicator.Equals(splits[0], StringComparison.InvariantCultureIgnoreCase))
        {
          dateTimeObject.FilterDateRestrictionKind = FilterDateRestrictionKind.NoDate;
          return true;
        }

        if (!TryParseCompatibleDate(splits[0], onlyWithInvariantCulture, out temp))
        {
          // When failing is not requested, an unparseable date still returns true with the preset
          // current date.
          return failOnDateWithNotValidFormat ? false : true;
        }

        dateTimeObject.DateTime = temp;
        dateTimeObject.FilterDateRestrictionKind = FilterDateRestrictionKind.Date;
        return true;
      }

      // In the four-segment format, an empty first segment means no date. In the single-value
      // format it means now, so the two paths treat empty input differently.
      if (string.IsNullOrWhiteSpace(splits[0]) || DateTimeNoDateIndicator.Equals(splits[0], StringComparison.InvariantCultureIgnoreCase))
      {
        dateTimeObject.FilterDateRestrictionKind = FilterDateRestrictionKind.NoDate;
        return true;
      }

      if (string.IsNullOrWhiteSpace(splits[0]) || DateTimeCurrentDateIndicator.Equals(splits[0], StringComparison.InvariantCultureIgnoreCase))
      {
        long shift;
        // An unparseable shift keeps the default 0, and an unknown kind falls back to Day.
        if (long.TryParse(splits[2], out shift))
        {
          dateTimeObject.Shift = shift;
        }

        DateTimeShiftKind shiftKind;
        dateTimeObject.ShiftKind = Enum.TryParse(splits[3], out shiftKind) ? shiftKind : DateTimeShiftKind.Day;
        return true;
      }

      // Here only de-DE is used, without the culture fallbacks. A failure returns true with the
      // current date, whatever failOnDateWithNotValidFormat says.
      if (!DateTime.TryParse(splits[0], DateTimeCulture, DateTimeStyles, out temp))
      {
        return true;
      }

      dateTimeObject.ShiftKind = DateTimeShiftKind.Day;
      dateTimeObject.FilterDateRestrictionKind = FilterDateRestrictionKind.Date;
      dateTimeObject.DateTime = temp;

      return true;
    }

    /// <summary>
    /// Tries to get a <see cref="DateTime"/> from formatted <see cref="DateTime"/>
    /// </summary>
    /// <param name="formattedDateTime">The formatted date as string</param>
    /// <param name="failOnDateWithNotValidFormat">False: When the format was wrong Date was used as current date, otherewise false</param>
    /// <param name="date">The resulting <see cref="DateTime"/></param>
    /// <returns>True on success, false on error</returns>
    public static bool TryGetDate(this string formattedDateTime, bool failOnDateWithNotValidFormat, out DateTime? date)
    {
      DateTimeObject dateObject;
      date = null;
      // Cultures are always tried beyond the invariant one here, because the second argument is
      // false.
      if (!TryGetDateTimeObject(formattedDateTime, false, failOnDateWithNotValidFormat, out dateObject))
      {
        return false;
      }

      // NoDate succeeds with date left null.
      if (dateObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
      {
        return true;
      }

      var shiftedDate = dateObject.DateTime;
      if (dateObject.Shift != 0)
      {
        switch (dateObject.ShiftKind)
        {
          case DateTimeShiftKind.Day:
            shiftedDate = dateObject.DateTime.AddDays(dateObject.Shift);
            break;
          case DateTimeShiftKind.Hour:
            shiftedDate = dateObject.DateTime.AddHours(dateObject.Shift);
            break;
          case DateTimeShiftKind.Month:
            // Month and year shifts are cast to int, so a long shift outside the int range wraps
            // before it is applied.
            shiftedDate = dateObject.DateTime.AddMonths((int)dateObject.Shift);
            break;
          case DateTimeShiftKind.Year:
            shiftedDate = dateObject.DateTime.AddYears((int)dateObject.Shift);
            break;
        }
      }

      // The time part is dropped, so an hour shift only matters when it crosses midnight. For
      // example, 23:00 plus 2 hours gives the next day.
      date = shiftedDate.Date;
      return true;
    }

    /// <summary>
    /// Tries to get a <see cref="DateTime"/> from formatted <see cref="DateTime"/>
    /// </summary>
    /// <param name="formattedDateTime">The formatted date as string</param>
    /// <param name="failOnDateWithNotValidFormat">False: When the format was wrong Date was used as current date, otherewise false</param>
    /// <param name="dateTime">The resulting <see cref="DateTime"/></param>
    /// <returns>True on success, false on error</returns>
    public static bool TryGetDateTime(string formattedDateTime, bool failOnDateWithNotValidFormat, out DateTime? dateTime)
    {
      DateTimeObject dateObject;
      dateTime = null;
      if (!TryGetDateTimeObject(formattedDateTime, false, failOnDateWithNotValidFormat, out dateObject))
      {
        return false;
      }

      if (dateObject.FilterDateRestrictionKind == FilterDateRestrictionKind.NoDate)
      {
        return true;
      }

      // Unlike TryGetDate, this keeps the time of day. For "now" the result changes on every call.
      dateTime = dateObject.DateTime;
      if (dateObject.Shift != 0)
      {
        switch (dateObject.ShiftKind)
        {
          case DateTimeShiftKind.Day:
            dateTime = dateObject.DateTime.AddDays(dateObject.Shift);
            break;
          case DateTimeShiftKind.Hour:
            dateTime = dateObject.DateTime.AddHours(dateObject.Shift);
            break;
          case DateTimeShiftKind.Month:
            dateTime = dateObject.DateTime.AddMonths((int)dateObject.Shift);
            break;
          case DateTimeShiftKind.Year:
            dateTime = dateObject.DateTime.AddYears((int)dateObject.Shift);
            break;
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the localized <see cref="DateTimeShiftKind"/> localization key.
    /// </summary>
    /// <param name="shift">The shift.</param>
    /// <param name="shiftKind">Kind of the shift.</param>
    /// <returns>The localization key</returns>
    public static string GetLocalizedShiftKindLocalizationKey(long shift, DateTimeShiftKind shiftKind)
    {
      // Only ±1 uses the singular key, so a shift of 0 uses the plural form.
      var isSingular = shift == 1 || shift == -1;
      var localizationKey = string.Empty;
      switch (shiftKind)
      {
        case DateTimeShiftKind.Day:
          localizationKey = isSingular ? "DateTimeShiftKind_Day_Singular" : "DateTimeShiftKind_Day";
          break;
        case DateTimeShiftKind.Hour:
          localizationKey = isSingular ? "DateTimeShiftKind_Hour_Singular" : "DateTimeShiftKind_Hour";
          break;
        case DateTimeShiftKind.Month:
          localizationKey = isSingular ? "DateTimeShiftKind_Month_Singular" : "DateTimeShiftKind_Month";
          break;
        case DateTimeShiftKind.Year:
          localizationKey = isSingular ? "DateTimeShiftKind_Year_Singular" : "DateTimeShiftKind_Year";
          break;
      }

      // A shift kind not listed above returns an empty key.
      return localizationKey;
    }
  }

  /// <summary>
  /// Represents an object consisting of a <see cref="DateTime"/> and its formatting.
  /// </summary>
  public class DateTimeObject
  {
    /// <summary>
    /// The actual <see cref="DateTime"/> value.
    /// </summary>
    public DateTime DateTime { get; set; }

    /// <summary>
    /// The <see cref="FilterDateRestrictionKind"/>
    /// </summary>
    public FilterDateRestrictionKind FilterDateRestrictionKind { get; set; }

    /// <summary>
    /// Gets or sets the shift.
    /// </summary>
    /// <value>
    /// The shift.
    /// </value>
    public long Shift { get; set; }

    /// <summary>
    /// Gets or sets the kind of the shift.
    /// </summary>
    /// <value>
    /// The kind of the shift.
    /// </value>
    public DateTimeShiftKind ShiftKind { get; set; }
  }
}
