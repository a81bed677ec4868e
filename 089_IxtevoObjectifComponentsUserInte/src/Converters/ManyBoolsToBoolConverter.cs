namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Converter to merge some bools with AND method
    /// </summary>
    [DebuggerDisplay("Converter to merge some bools with AND method")]
    public class ManyBoolsToBoolConverter : IMultiValueConverter
    {
        /// <summary>Instance of ManyBoolsToBoolConverter.</summary>
        public static ManyBoolsToBoolConverter Instance = new();

        /// <summary>
        /// Convert values
        /// </summary>
        /// <param name="values">
        /// Values to convert
        /// </param>
        /// <param name="targetType">
        /// Type to convert to
        /// </param>
        /// <param name="parameter">
        /// Parameter of converter
        /// </param>
        /// <param name="culture">
        /// culture in which parse values
        /// </param>
        /// <returns>
        /// Converted values
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //Do AND method to all values => if ALL values are true, then the merged value is true
            if (values.All(value => value is bool && (bool)value))
            {
                // An empty values array also reaches this line, because All is true on an empty
                // sequence.
                return true;
            }

            // If the user want to allow null, if only some of the values are true, we return null
            if (parameter != null)
            {
                // The cast throws if a non-string parameter is given. Null is returned only when
                // at least one value, but not every value, is true.
                if ((string)parameter == "AllowNull")
                {
                    if (values.Any(value => value is bool && (bool)value))
                    {
                        // A null result stands for the mixed state, for example an indeterminate
                        // tri-state check box.
                        return null!;
                    }
                }
            }

            //THen return the bool
            return false;
        }

        /// <summary>
        /// Convert values back
        /// </summary>
        /// <param name="value">
        /// Value to convert
        /// </param>
        /// <param name="targetTypes">
        /// Type to convert to
        /// </param>
        /// <param name="parameter">
        /// Parameter of converter
        /// </param>
        /// <param name="culture">
        /// culture in which parse values
        /// </param>
        /// <returns>
        /// converted values
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // If we have a null => put false instead
            if (value == null)
            {
                // Pushing the mixed state back sets every source to false, never to null.
                value = false;
            }

            //If we have a non-null value, fulfill the target type by setting the same value to all target variables
            return Enumerable.Repeat(value, targetTypes.Length).ToArray();
        }
    }
}
