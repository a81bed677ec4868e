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
    /// Sorts, filters and localizes <see cref="WorkloadUnit"/> values.
    /// </summary>
    public class SortFilterLocalizeIsWorkloadUnitsConverter : IValueConverter
    {
        /// <summary>
        /// Singleton instance of the converter.
        /// </summary>
        public static SortFilterLocalizeIsWorkloadUnitsConverter Instance = new SortFilterLocalizeIsWorkloadUnitsConverter();

        /// <summary>
        /// Sorts, filters and localizes the given workload units.
        /// </summary>
        /// <param name="value">The collection of workload units to be sorted, filtered and localized.</param>
        /// <param name="targetType">Target type, not used.</param>
        /// <param name="parameter">Optional '|'-separated names of the units to be filtered out.</param>
        /// <param name="culture">Current culture information.</param>
        /// <returns>Returns a dictionary with the sorted, filtered and localized workload units.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a WorkloadUnit sequence, including null, leaves the target
            // unchanged.
            if (!(value is IEnumerable<WorkloadUnit>))
                return Binding.DoNothing;

            // Names in the parameter are compared case-sensitively against the enum names. For
            // example, "Day|Week" removes those two units.
            var collectionWorkloadUnit = value as IEnumerable<WorkloadUnit>;
            // Get all parameters
            var paramString = parameter == null ? string.Empty : parameter.ToString();

            // Get back each values of the parameter
            var filter = paramString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            // Filter all given entries
            var resultTimeUnit = collectionWorkloadUnit.Where(val => !filter.Contains(val.ToString())).ToList();
            // The order comes from the comparer. The dictionary keeps insertion order in practice,
            // so the list shows in this order.
            resultTimeUnit.Sort(new WorkloadUnitComparer());

            // Localize all given units
            return resultTimeUnit.ToDictionary(element => element, element => LocalizeStringConverter.Instance
                .Convert(element, typeof(string), null, culture));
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
