/*
 * Converts icon image bytes into a WPF brush of their dominant colour for one-way binding.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Returns a SolidColorBrush of the dominant colour of an icon given as image bytes.
    /// </summary>
    public class GetColorFromIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any input that is not a byte array reaches ImageService as null.
            System.Drawing.Color color = ImageService.GetDominantColorBitwise(value as byte[]);
            // Copies the alpha, red, green and blue channels from the System.Drawing colour into a
            // WPF Media colour; every conversion creates a new brush.
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
