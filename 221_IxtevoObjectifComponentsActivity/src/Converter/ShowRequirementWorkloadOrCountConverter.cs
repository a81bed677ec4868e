/*
 * Maps a bool to a chart mode index and back: true gives 1 and false gives 0.
 */
using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts whether to Show a Requirements Workload Count chart or Requirements chart based 0 or 1 respectively
    /// </summary>
    internal class ShowRequirementWorkloadOrCountConverter : IValueConverter
    {
        public static ShowRequirementWorkloadOrCountConverter Instance = new ShowRequirementWorkloadOrCountConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws rather than returning Binding.DoNothing when the value is not a bool.
            if (!(value is bool showWorkload))
            {
                throw new Exception("invalid use of converter");
            }

            return showWorkload ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (!(value is int modeValue))
            {
                throw new Exception("invalid use of converter");
            }

            // Only 1 maps back to true. Any other int, such as 2 or -1, gives false, and a value
            // that is not an int throws.
            return modeValue == 1;
        }
    }
}
