/*
 * Shows one working-time figure for a reporting cell, formatted with two decimals. It expects two
 * values: the ContentControl whose Tag identifies the cell, and a dictionary of
 * WorkingTimePerIntervalViewModel entries keyed by string. The first key found inside the tag
 * selects the entry. Words in the tag then choose between actual, difference and planned time. Any
 * missing or invalid input yields zero in the same format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    internal class TimeRecordingReportingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required.
            if (values == null || values.Length != 2)
                return Format(0);

            // getting the identifying string
            ContentControl contentControl = values[0] as ContentControl;
            if (contentControl == null)
                return Format(0);

            // A Tag that is not a string, or is blank, also produces zero.
            string tag = contentControl.Tag as string;
            if (string.IsNullOrWhiteSpace(tag))
                return Format(0);

            // getting the dictionary
            Dictionary<string, WorkingTimePerIntervalViewModel> dictionary = values[1] as Dictionary<string, WorkingTimePerIntervalViewModel>;
            if (dictionary == null)
                return Format(0);

            double value = 0.0;
            // assign values per case
            foreach (var element in dictionary)
            {
                if (tag.Contains(element.Key))
                {
                    // The field names are tested in this order, so a tag containing more than one
                    // takes the first that appears in this chain.
                    if (tag.Contains("ActualWorkingTime"))
                    {
                        value = element.Value.ActualWorkingTime;
                        break;
                    }
                    else if (tag.Contains("WorkingTimeDifference"))
                    {
                        value = element.Value.WorkingTimeDifference;
                        break;
                    }
                    else if (tag.Contains("PlannedWorkingTime"))
                    {
                        value = element.Value.PlannedWorkingTime;
                        break;
                    }
                }
            }

            return Format(value);
        }

        private string Format(double value)
        {
            // For example, 1234.5 shows as "1,234.50" under an English culture.
            return value.ToString("N2"); // format with two decimals, using the current culture for formatting
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// One shared converter instance that bindings can reuse.
        /// </summary>
        public static TimeRecordingReportingConverter Instance = new TimeRecordingReportingConverter();
    }
}
