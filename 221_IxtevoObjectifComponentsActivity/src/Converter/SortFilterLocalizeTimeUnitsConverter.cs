using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Comparer;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Sorts, filters and localizes <see cref="TimeUnit"/> values.
    /// </summary>
    public class SortFilterLocalizeTimeUnitsConverter : IValueConverter
    {
        /// <summary>
        /// Singleton instance of the converter.
        /// </summary>
        public static SortFilterLocalizeTimeUnitsConverter Instance = new SortFilterLocalizeTimeUnitsConverter();

        /// <summary>
        /// Sorts, filters and localizes the given time units.
        /// </summary>
        /// <param name="value">The collection of time units to be sorted, filtered and localized.</param>
        /// <param name="targetType">Target type, not used.</param>
        /// <param name="parameter">Optional '|'-separated names of the units to be filtered out.</param>
        /// <param name="culture">Current culture information.</param>
        /// <returns>Returns a dictionary with the sorted, filtered and localized time units.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a TimeUnit sequence, including null, leaves the target
            // unchanged.
            if (!(value is IEnumerable<TimeUnit>))
                return Binding.DoNothing;

            // The filter matches enum names exactly and case-sensitively. Empty segments of the
            // parameter are ignored.
            var collectionTimeUnit = value as IEnumerable<TimeUnit>;
            // Get all parameters
            var paramString = parameter == null ? string.Empty : parameter.ToString();

            // Get back each values of the parameter
            var filter = paramString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            // Filter all given entries
            var resultTimeUnit = collectionTimeUnit.Where(val => !filter.Contains(val.ToString())).ToList();
            // Sorting before building the dictionary is what gives the display order.
            resultTimeUnit.Sort(new TimeUnitComparer());

            // Localize all given units
            return resultTimeUnit.ToDictionary(val => val, val => val).ToDictionary(element => element.Key, element
                => LocalizeStringConverter.Instance.Convert($"TimeUnit_{element.Value}", typeof(string), null, culture));
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
