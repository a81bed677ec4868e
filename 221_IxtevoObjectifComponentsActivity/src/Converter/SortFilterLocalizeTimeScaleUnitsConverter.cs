/*
 * Turns a sequence of TimeScaleUnit values into a dictionary that maps each unit to its localized
 * label. Units named in the converter parameter are left out. The parameter is a pipe-separated
 * list of enum names, so "A|B" drops members A and B. Labels come from LocalizeStringConverter
 * using the key "TimeScaleUnit_" plus the member name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class SortFilterLocalizeTimeScaleUnitsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a TimeScaleUnit sequence, including null, leaves the target
            // unchanged.
            if (!(value is IEnumerable<TimeScaleUnit>)) return Binding.DoNothing;

            var iValues = value as IEnumerable<TimeScaleUnit>;
            var stringFilter = parameter == null ? string.Empty : parameter.ToString();
            // A missing parameter gives an empty filter, so every unit is kept. RemoveEmptyEntries
            // ignores doubled or trailing pipes.
            var filter = stringFilter.Split(new []{'|'}, StringSplitOptions.RemoveEmptyEntries);

            return iValues
                .Where(val => !filter.Contains(val.ToString()))
                .ToList()
                .ToDictionary(val => val, val => val)
                .ToDictionary(element => element.Key, element => LocalizeStringConverter.Instance.Convert(string.Format("TimeScaleUnit_{0}", element.Value), typeof(string), null, culture));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static SortFilterLocalizeTimeScaleUnitsConverter Instance = new SortFilterLocalizeTimeScaleUnitsConverter();

    }
}
