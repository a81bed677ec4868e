/*
 * Flattens several bound item collections into one CompositeCollection for a menu. A Separator
 * goes between consecutive non-empty collections. Values that are not IEnumerable<object>, or that
 * are empty, are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// Converter to join several collections into one CompositeCollection
    /// </summary>
    public class WorkspaceMenuCommandsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Provides the singleton instance 
        /// </summary>
        public static WorkspaceMenuCommandsConverter Instance = new WorkspaceMenuCommandsConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a string or null; a value of another type makes this cast
            // throw.
            var addAllSeparatorsValue = (string)parameter;
            var addAllSeparators = addAllSeparatorsValue == "AddAllSeparators" || addAllSeparatorsValue == "AddSeparators";
            var finalValues = new CompositeCollection();
            // A null values array gives an empty collection.
            if (values == null) return finalValues;

            // The Where filter drops empty sources before the loop, so they never add a separator.
            var collections = values.OfType<IEnumerable<object>>().Where(i => i.Any());
            var separator = false;

            foreach (IEnumerable collection in collections)
            {
                var elementsAdded = 0;
                if (separator)
                {
                    finalValues.Add(new Separator());
                }
                foreach (var item in collection)
                {
                    finalValues.Add(item);
                    elementsAdded++;
                }
                // Example: values [A with two items, an empty list, B with one item] give A1, A2,
                // Separator, B1. No separator ever leads or trails.
                separator = elementsAdded > 0;
            }

            return finalValues;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
