/*
 * Maps the dialog selection mode enumeration onto the WPF list SelectionMode for one-way bindings.
 * Null passes through unchanged, and Multiple is the fallback for unlisted values and for values
 * that are not a DialogSelectionMode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class DialogSelectionModeToSelectionModeConverter : IValueConverter
  {
    public static DialogSelectionModeToSelectionModeConverter Instance = new DialogSelectionModeToSelectionModeConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
      {
        return value;
      }
      try
      {
        // The unboxing cast throws for a boxed value of another type, such as a string, and the
        // catch below turns that into Multiple.
        switch ((DialogSelectionMode)value)
        {
          case DialogSelectionMode.Single:
            return SelectionMode.Single;
          case DialogSelectionMode.Extended:
            return SelectionMode.Extended;
          case DialogSelectionMode.Multiple:
          default:
            return SelectionMode.Multiple;
        }
      }
      catch
      {
        return SelectionMode.Multiple;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
