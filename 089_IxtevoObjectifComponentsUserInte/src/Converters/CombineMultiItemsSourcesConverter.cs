using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Takes any number of item sources and combines them into a single source
    /// </summary>
    public class CombineMultiItemsSourcesConverter : IMultiValueConverter
    {
        public static CombineMultiItemsSourcesConverter Instance = new CombineMultiItemsSourcesConverter();

        /// <summary>
        /// Converts a number of item sources into one collection used as the source for an items control
        /// </summary>
        /// <param name="values">An array of values that are to be converted into one the single item source.</param>
        /// <param name="targetType">The type of the returned value.</param>
        /// <param name="parameter">An additional parameter to include in the conversion.</param>
        /// <param name="culture">The culture in which the values are to be conveted.</param>
        /// <returns>CompositeCollection the combined item list.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The items are added individually, so later changes to the source collections do not
            // appear until the binding converts again.
            var result = new CompositeCollection();
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                if (value != DependencyProperty.UnsetValue && value != null && value is IEnumerable)
                {
                    // Only reference-type sequences pass this covariant test. A List<int>, a
                    // string or a non-generic collection such as ArrayList is skipped without
                    // notice.
                    IEnumerable<object> enumerable = value as IEnumerable<object>;
                    if (enumerable != null)
                    {
                        int count = 0;
                        foreach (var item in enumerable)
                        {
                            count++;
                            result.Add(item);
                        }
                        // With "AddSeparators", a Separator follows a source only if that source
                        // gave more than one item and the next value has items. Sources of 3, 1
                        // and 2 items give AAA, separator, B, CC.
                        if ((string)parameter == "AddSeparators")
                        {
                            // Only the immediately next value is checked, so a null or empty
                            // source in between suppresses the separator even when later sources
                            // have items.
                            if (i < values.Length - 1 && count > 1 && values[i + 1] != null && values[i + 1] is IEnumerable)
                            {
                                IEnumerable<object> nextEnumerable = values[i + 1] as IEnumerable<object>;
                                if (nextEnumerable != null && nextEnumerable.Any())
                                    result.Add(new Separator());
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetTypes">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
