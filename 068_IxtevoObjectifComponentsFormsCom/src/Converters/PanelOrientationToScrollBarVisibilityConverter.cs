/*
 * Turns on automatic scrolling only along the axis a panel is oriented in. The parameter names
 * which scroll bar the result is for, "horizontal" or "vertical" in any case. The result is Auto
 * when that matches the panel's OrientationKind and Disabled otherwise; a vertical panel yields
 * Auto for "Vertical" and Disabled for "Horizontal". A missing parameter, any other string, or a
 * value that is not an OrientationKind leaves the target unchanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class PanelOrientationToScrollBarVisibilityConverter : IValueConverter
    {
        public static readonly PanelOrientationToScrollBarVisibilityConverter Instance = new PanelOrientationToScrollBarVisibilityConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string orientation = parameter as string;
            if (String.IsNullOrEmpty(orientation) || value is OrientationKind == false)
                return Binding.DoNothing;

            OrientationKind panelOrientation = (OrientationKind)value;
            if (orientation.ToLower() == "horizontal")
            {
                return (panelOrientation == OrientationKind.Horizontal) ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
            }
            if (orientation.ToLower() == "vertical")
            {
                return (panelOrientation == OrientationKind.Vertical) ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
