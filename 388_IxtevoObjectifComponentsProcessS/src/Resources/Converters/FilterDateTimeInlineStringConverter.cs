/*
 * Turns a stored filter date string into a FilterDateTimeViewModel. The result starts as the
 * current date with Date set to now, and an empty or non-string value returns that default.
 * Otherwise the string is split with GetSplittedDate and read only when it has exactly four parts.
 * Part 0 chooses current date, no date or a literal date. Part 2 is a long shift and part 3 is a
 * DateTimeShiftKind name, while part 1 is not read. TryGetDate is not supported.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
    public class FilterDateTimeInlineStringConverter : FilterDateTimeInlineTextConverterBase<string>
    {
        /// <summary>
        /// A shared instance that XAML can reference statically.
        /// </summary>
        public static readonly FilterDateTimeInlineStringConverter Instance = new FilterDateTimeInlineStringConverter();

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dateTimeView = new FilterDateTimeViewModel { FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate, Date = DateTime.Now };

            var contextString = value as string;

            if (string.IsNullOrEmpty(contextString))
            {
                return dateTimeView;
            }

            var splittedDateAsString = contextString.GetSplittedDate();

            // Any other part count falls through and returns the default view model unchanged.
            if (splittedDateAsString.Length == 4)
            {
                if (splittedDateAsString[0] == DateTimeExtensions.DateTimeCurrentDateIndicator)
                {
                    // Date keeps the DateTime.Now value set when the view model was created.
                    dateTimeView.FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate;
                }
                else if (splittedDateAsString[0] == DateTimeExtensions.DateTimeNoDateIndicator)
                {
                    dateTimeView.FilterDateRestrictionKind = FilterDateRestrictionKind.NoDate;
                    // A no-date value returns early, so DateShift and DateShiftKind stay unset.
                    return dateTimeView;
                }
                else
                {
                    dateTimeView.FilterDateRestrictionKind = FilterDateRestrictionKind.Date;
                    // DateTime.Parse throws a FormatException if the part is neither indicator nor
                    // a date readable in DateTimeCulture.
                    dateTimeView.Date = DateTime.Parse(splittedDateAsString[0], DateTimeExtensions.DateTimeCulture);
                }

                // For example, parts of a literal date, anything, "3" and a shift kind name give
                // Date as the parsed date, DateShift 3 and the named kind.
                dateTimeView.DateShift = long.Parse(splittedDateAsString[2], DateTimeExtensions.DateTimeCulture);
                // Enum.Parse matches member names case-sensitively and throws an ArgumentException
                // for an unknown name.
                dateTimeView.DateShiftKind = (DateTimeShiftKind)Enum.Parse(typeof(DateTimeShiftKind), splittedDateAsString[3]);
            }

            return dateTimeView;
        }

        protected override bool TryGetDate(string contextToLoad, out string dateAsString)
        {
            throw new NotSupportedException();
        }
    }
}
