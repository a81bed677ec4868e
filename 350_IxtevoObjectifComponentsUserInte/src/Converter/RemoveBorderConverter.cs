using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Returns a thickness where specified sides are removed. (Set to 0).
    /// </summary>
    public class RemoveBorderConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, so bindings can use it through x:Static without declaring a resource.
        /// </summary>
        public static RemoveBorderConverter Instance = new RemoveBorderConverter();

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">value: The thickness to be converted.</param>
        /// <param name="targetType">targetType: Only Thickness is supported converting.</param>
        /// <param name="parameter">parameter: Left,Top,Right or/and Bottom, define which sides of the thickness to remove.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Returns a thickness where sides specified in parameter has been replaced with 0.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object returnObject = null;

            // Only thickness is supported.
            if (value is Thickness && targetType.IsAssignableFrom(typeof(Thickness)))
            {
                // Thickness is a struct, so this is a copy, and zeroing sides leaves the bound
                // source value untouched.
                Thickness thickness = (Thickness)value;

                // The parameter must not be null. Side names are comma-separated with no spaces
                // and matched case-insensitively. Repeated names are harmless, and unmatched ones,
                // including padded ones such as " top", are ignored.
                string[] sides = parameter.ToString().Split(',');

                foreach (string side in sides)
                {
                    switch (side.ToLower())
                    {
                        case "left":
                            thickness.Left = 0;
                            break;
                        case "top":
                            thickness.Top = 0;
                            break;
                        case "right":
                            thickness.Right = 0;
                            break;
                        case "bottom":
                            thickness.Bottom = 0;
                            break;
                        default:
                            break;
                    }
                }

                returnObject = thickness;
            }

            return returnObject;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
