using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Converts the data stored in dictionary to value which is displayed in the table.
    /// </summary>
    public class ScaledDataConverter : IMultiValueConverter
    {
        public static ScaledDataConverter Instance = new ScaledDataConverter();

        /// <summary>
        /// Converts the data stored in dictionary to value which is displayed in the table.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every failure path shows "0.00"-style text instead of leaving the cell empty, so a
            // missing column or data source looks like a zero value.
            if (values == null || values.Length != 2)
            {
                return Format(0);
            }

            var cellContent = values[0] as ContentControl;
            if (cellContent == null)
            {
                return Format(0);
            }

            // The cell's Tag carries the column name used as the dictionary key. Keys are matched
            // with the dictionary's own comparer.
            var columnName = cellContent.Tag as string;
            if (string.IsNullOrWhiteSpace(columnName))
            {
                return Format(0);
            }

            var dataSource = values[1] as Dictionary<string, double>;
            if (dataSource == null)
            {
                return Format(0);
            }

            if (!dataSource.TryGetValue(columnName, out double value))
            {
                return Format(0);
            }

            return Format(value);
        }

        /// <summary>
        /// Converts the given value by format.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Formated value da double string.</returns>
        private string Format(double value)
        {
            // "N2" uses the current thread culture, giving group separators and two decimals, for
            // example 1234.5 gives "1,234.50" in en-US.
            return value.ToString("N2");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
