using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Converts <see cref="System.Windows.Visibility"/> enumeration values into their reversed visibility.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class VisibilityToReversedVisibilityConverter : IValueConverter
    {
        public static VisibilityToReversedVisibilityConverter Instance = new VisibilityToReversedVisibilityConverter();

        #region IValueConverter Members

        /// <summary>
        /// Converts a Visibility value to its reversed Visibility.
        /// </summary>
        /// <param name="value">The Visibility value to convert; any other value is treated as Visibility.Collapsed.</param>
        /// <param name="targetType">The Visibility type (Visibility).</param>
        /// <param name="parameter">The visibility to use when value is Visibility.Visible. Use "Hidden" to specify Visibility.Hidden
        /// (otherwise Visibility.Collapsed will be used)</param>
        /// <param name="culture">(not used)</param>
        /// <returns>When passed Visibility.Visible, the converter will return either Visibility.Collapsed or Hidden (depending on the
        /// parameter passed). Otherwise the converter will return Visibility.Visible</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a Visibility, including null and bool, is treated as Collapsed
            // and therefore yields Visible.
            Visibility visibility = value == null || !(value is Visibility) ? Visibility.Collapsed : (Visibility)value;
            switch (visibility)
            {
                case Visibility.Visible:
                    // Only the exact, case-sensitive string "Hidden" gives Hidden. A non-string
                    // parameter throws InvalidCastException here.
                    visibility = (string)parameter == "Hidden" ? Visibility.Hidden : Visibility.Collapsed;
                    break;
                case Visibility.Hidden:
                // Hidden and Collapsed both become Visible, so which of the two the input was
                // cannot be recovered.
                case Visibility.Collapsed:
                    visibility = Visibility.Visible;
                    break;
            }
            return visibility;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">(not used)</param>
        /// <param name="targetType">(not used)</param>
        /// <param name="parameter">(not used)</param>
        /// <param name="culture">(not used)</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
