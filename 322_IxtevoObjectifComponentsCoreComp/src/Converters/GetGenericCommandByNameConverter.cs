/*
 * Looks up ViewModel commands by name for XAML bindings. As a single-value converter, it takes a
 * sequence of commands as the value and the name as the parameter. As a multi-value converter, it
 * takes a ViewModel first and names after it, and returns the matches in binding order. Names that
 * match nothing are left out.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class GetGenericCommandByNameConverter : IValueConverter, IMultiValueConverter
  {
    public static GetGenericCommandByNameConverter Instance =
        new GetGenericCommandByNameConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string commandName = parameter as string;

      System.Collections.Generic.IEnumerable<IViewModelCommand> genericCommands =
        value as System.Collections.Generic.IEnumerable<IViewModelCommand>;

      // Both the command sequence and the name are required; UnsetValue makes the binding fall
      // back to its FallbackValue.
      if (genericCommands == null || commandName == null)
      {
        return DependencyProperty.UnsetValue;
      }

      // Returns null, not UnsetValue, when no command has the name; the comparison is
      // case-sensitive.
      return genericCommands.FirstOrDefault(viewModelCommand => viewModelCommand.Name.Equals(commandName));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (!values.Any() || values.Count() < 2)
      {
        return DependencyProperty.UnsetValue;
      }

      ViewModel actualViewModel = values[0] as ViewModel;
      if (actualViewModel == null)
      {
        return DependencyProperty.UnsetValue;
      }

      System.Collections.Generic.Dictionary<string, IViewModelCommand> availableCommands = actualViewModel.Commands;

      System.Collections.Generic.IEnumerable<IViewModelCommand> availableGenericCommands = actualViewModel.GenericCommands;

      if (availableGenericCommands == null && availableCommands == null)
      {
        return DependencyProperty.UnsetValue;
      }

      System.Collections.Generic.List<IViewModelCommand> genericCommands = new System.Collections.Generic.List<IViewModelCommand>();

      // A name repeated in the binding adds the same command again, so the result can contain
      // duplicates.
      for (int i = 1; i < values.Length; i++)
      {
        // A non-string value here is treated as no name and skipped.
        string commandName = values[i] as string;
        IViewModelCommand genericCommand = null;

        if (commandName != null)
        {
          // Generic commands take precedence over an entry of the same name in the Commands
          // dictionary.
          genericCommand = availableGenericCommands.FirstOrDefault(viewModelCommand => viewModelCommand.Name.Equals(commandName));
          if (genericCommand == null)
          {
            availableCommands.TryGetValue(commandName, out genericCommand);
          }
          if (genericCommand != null)
          {
            genericCommands.Add(genericCommand);
          }
        }
      }

      return genericCommands;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
