using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  /// <summary>
  /// Sorts a collection of action or guard types by their localized ids
  /// </summary>
  public class SortActionOrGuardTypesConverter : IValueConverter
  {
    /// <summary>
    /// Shared instance of <see cref="SortActionOrGuardTypesConverter"/>
    /// </summary>
    public static SortActionOrGuardTypesConverter Instance = new();

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Returning DoNothing keeps the target's current value instead of clearing it.
      if (value is not IEnumerable<ProcessConfigurationTypeModel>)
      {
        return Binding.DoNothing;
      }

      // sort by localized attributes
      return (value as IEnumerable<ProcessConfigurationTypeModel>).OrderBy((model) => LocalizationManager.Instance.LocalizeString(model.Id));
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
