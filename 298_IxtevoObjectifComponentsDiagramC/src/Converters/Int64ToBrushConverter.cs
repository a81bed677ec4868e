using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// Turns a colour stored as Int64 (its ARGB value) into a SolidColorBrush of that colour; no
    /// colour gives no brush.
    /// </summary>
    public class Int64ToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            long argb = System.Convert.ToInt64(value);
            return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
