/*
 * Builds the summary for a working-time column from the bound view model and a column key. The key
 * "Sum" yields the summary with DateTime.MinValue as the date, and a per-day key yields the
 * summary for that day.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Data;
    using ActivityViewModels;

    public class WorkingTimeColumnSummaryConverter : IMultiValueConverter
    {
        public static WorkingTimeColumnSummaryConverter Instance = new WorkingTimeColumnSummaryConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            TimeRecordingUtil.ViewModelAccess div = TimeRecordingUtil.GetViewModelAccess(values[0]);
            // Binding.DoNothing leaves the target's current value untouched while inputs are
            // missing or unresolved.
            if (div == null || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // complete sum
            if ((string)values[1] == "Sum")
            {
                return TimeRecordingUtil.CreateColumnSummary(div, false, DateTime.MinValue);
            }

            // summary of actions for one day
            Match m = Regex.Match((string)values[1], @"ActivityWorkingTimePerDayByDate\[(.*)\]$");
            // The bracketed text must end the key: "ActivityWorkingTimePerDayByDate[3]" captures
            // "3". No match, or a capture that is not an integer, returns DoNothing.
            if (string.IsNullOrEmpty(m.Groups[1].ToString())) return Binding.DoNothing;
            int day;
            if (!int.TryParse(m.Groups[1].ToString(), out day)) return Binding.DoNothing;

            // The captured index is a day offset from the interval start, so index 3 with a Monday
            // start gives Thursday.
            DateTime currentDay = div.IntervalStartDate.AddDays(day);
            return TimeRecordingUtil.CreateColumnSummary(div, true, currentDay);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
