using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector
{
  /// <summary>
  /// Attention: Multiple virtual calls to converter are made for each single property change.
  /// Make sure that only one is resulting in a PropertyChanged notification.
  /// </summary>
  internal class ByteToPercentConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      double byteValue = System.Convert.ToDouble(value);
      // 255 maps to 100 and 128 to 50.2. A null value converts to 0.
      return Math.Round(100/255.0*byteValue, 2);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The result is not rounded and is returned as a double, so 50 gives 127.5.
      return System.Convert.ToDouble(value)/100.0*255;
    }
  }
}
