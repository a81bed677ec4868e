/*
 * Maps a '¶'-separated string of selected values to the matching ParameterListValueModel items,
 * and maps a selection back to such a string. Convert takes the string from values[0] and the
 * available items from values[1]. ConvertBack accepts a single item or a sequence, and writes only
 * to the first binding source, leaving the second one untouched.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
    public class StringToSelectedValueConverter : IMultiValueConverter
    {
        public static readonly StringToSelectedValueConverter Instance = new StringToSelectedValueConverter();

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter requires exactly the string binding and the item-list binding.
            if (values.Count() != 2) return Binding.DoNothing;

            var availableValues = values[1] as IEnumerable<ParameterListValueModel>;
            if (availableValues == null) return Binding.DoNothing;

            var contextString = values[0] as string;
            // A null string returns null, which clears the selection, whereas a missing item list
            // leaves the target unchanged.
            if (contextString == null) return null;
            var splittedContextValues = contextString.Split('¶');
            // The query is lazy and runs whenever the target enumerates it. Items whose Value is
            // not a string never match. With "a¶b", the items valued "a" and "b" are selected, and
            // repeating a part does not repeat an item.
            return availableValues.Where(val => val.Value is string && splittedContextValues.Contains(val.Value as string));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var selectedVal = value as ParameterListValueModel;
            // A single selection writes its raw Value, which is neither joined nor converted to a
            // string.
            if (selectedVal != null) return new[] { selectedVal.Value, Binding.DoNothing };

            var selectedValues = value as IEnumerable<ParameterListValueModel>;
            if (selectedValues == null) return new object[] { Binding.DoNothing, Binding.DoNothing };

            // Values are joined through their string forms, so "a" and "b" become "a¶b" and a null
            // Value becomes an empty part.
            var contextString = string.Join('¶'.ToString(), selectedValues.Select(val => val.Value));
            return new object[] { contextString, Binding.DoNothing };
        }

        #endregion
    }
}
