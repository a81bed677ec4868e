using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converts an int value to a double for the canvas width of the alternate flow.
    /// </summary>
    public class AlternateLevelToWidthConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance referenced from XAML.
        /// </summary>
        public static AlternateLevelToWidthConverter Instance = new AlternateLevelToWidthConverter();
        
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value is the alternate level

            // When alternate level is 0 we set the value of 0 to remove the drawer
            if (value == null ||
                !(value is int) ||
                (int)value == 0)
            {
                return 0d;
            }
            
            // Each nesting level adds 35 units of width, so level 3 gives 105. The result is boxed
            // as a double.
            return ((int)value) * 35d;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
