/*
 * Declared as a TableDimension-to-string converter, but Convert and ConvertBack both return null
 * whatever they receive, so a binding through it gets null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton
{
  [ValueConversion(typeof(TableDimension), typeof(string))]
  public class DimensionTextConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
