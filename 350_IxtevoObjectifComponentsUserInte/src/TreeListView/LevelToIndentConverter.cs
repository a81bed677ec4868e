using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    /// <summary>
    /// Provides a converter for converting the item level to a value which can be assigned to the margin property
    /// of the tree item.
    /// </summary>
    public class LevelToIndentConverter : IValueConverter
    {
        // The indent size
        const double c_IndentSize = 19.0;

        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="o">The value produced by the binding source.</param>
        /// <param name="type">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // Expects a boxed int, such as TreeListViewItem.Level; null or any other type makes
            // the cast throw. Example: level 2 gives a left margin of 2 × 19 = 38.
            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="o">The value that is produced by the binding target.</param>
        /// <param name="type">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            // One-way only, because a margin is never mapped back to a level.
            throw new NotSupportedException();
        }

        #endregion
    }
}
