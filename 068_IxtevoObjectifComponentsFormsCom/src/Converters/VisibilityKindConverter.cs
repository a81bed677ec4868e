/*
 * Maps VisibilityKind to WPF Visibility and back, one to one for Visible, Hidden and Collapsed.
 * Input of the wrong type in either direction leaves the other side unchanged. An undefined enum
 * value in either direction throws ArgumentOutOfRangeException.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class VisibilityKindConverter : IValueConverter
    {
        public static VisibilityKindConverter Instance = new VisibilityKindConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and other types end here, so the binding keeps its current value.
            if (value is VisibilityKind == false)
                return Binding.DoNothing;

            switch ((VisibilityKind)value)
            {
                case VisibilityKind.Visible:
                    return System.Windows.Visibility.Visible;
                case VisibilityKind.Hidden:
                    return System.Windows.Visibility.Hidden;
                case VisibilityKind.Collapsed:
                    return System.Windows.Visibility.Collapsed;
                default:
                    // Reached only for a VisibilityKind value outside the three named members,
                    // such as an integer cast to the enum.
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is System.Windows.Visibility == false)
                return Binding.DoNothing;
 
            switch ((System.Windows.Visibility)value)
            {
                case System.Windows.Visibility.Visible:
                    return VisibilityKind.Visible;
                case System.Windows.Visibility.Hidden:
                    return VisibilityKind.Hidden;
                case System.Windows.Visibility.Collapsed:
                    return VisibilityKind.Collapsed;
                default:
                    // WPF Visibility defines only these three members, so this branch runs only
                    // for a value cast from an out-of-range integer.
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        #endregion
    }
}
