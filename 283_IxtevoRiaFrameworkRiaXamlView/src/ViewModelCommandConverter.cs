using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  ///   Single converter used within the ViewCommand definition
  /// </summary>
  /// <remarks>
  ///   Although declared as resource in the App.xaml, it is not used as
  ///   a one time initialized resource. This would cause problems during
  ///   the initialization. Instead the converter is used like an inline converter.
  /// </remarks>
  [ValueConversion(typeof (IViewModelCommand), typeof (RoutedUICommand))]
  public class ViewModelCommandConverter : IMultiValueConverter
  {
    #region Statics

    /// <summary>
    /// Shared instance for inline use in bindings; it keeps no state between calls.
    /// </summary>
    public static readonly ViewModelCommandConverter Instance = new ViewModelCommandConverter();

    #endregion

    #region IMultiValueConverter Members

    /// <summary>
    /// Expects exactly two values: the view model command and the element that receives the command
    /// binding.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 2)
      {
        return null;
      }

      if (!(values[1] is FrameworkElement frameworkElement))
      {
        return null;
      }

      ViewCommand viewCommand = null;
      // Only a target type that a RoutedUICommand can be assigned to gets a wrapper; otherwise
      // null is returned.
      if (values[0] is IViewModelCommand viewModelCommand
          && targetType != null
          && targetType.IsAssignableFrom(typeof (RoutedUICommand)))
      {
        // Each conversion creates a new wrapper and adds another command binding to the element.
        viewCommand = new ViewCommand(viewModelCommand, frameworkElement);
      }

      return viewCommand;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new InvalidOperationException();
    }

    #endregion
  }
}
