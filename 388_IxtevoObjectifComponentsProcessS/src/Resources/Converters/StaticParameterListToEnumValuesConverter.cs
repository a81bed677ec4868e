/*
 * Yields the selectable values for an enumeration property. It follows the same path as the
 * content template converter: the "ContextEntity" parameter, then its selected value's "Property"
 * sub-parameter, then that property's only sub-parameter, whose StaticParameterListValues are
 * returned. Any break in the path returns Binding.DoNothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  public class StaticParameterListToEnumValuesConverter : IValueConverter
  {
    /// <summary>
    /// Instance of the <see cref="StaticParameterListToEnumValuesConverter"/>.
    /// </summary>
    public static readonly StaticParameterListToEnumValuesConverter Instance = new StaticParameterListToEnumValuesConverter();

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      IEnumerable<StaticParameterListModel> staticParameterListModels =
        value as IEnumerable<StaticParameterListModel>;

      if (staticParameterListModels == null || !staticParameterListModels.Any())
      {
        // Binding.DoNothing leaves the target's current value in place instead of clearing it.
        return Binding.DoNothing;
      }
      StaticParameterListModel contextEntity = staticParameterListModels.FirstOrDefault(para => para.Id == "ContextEntity");
      if (contextEntity == null || contextEntity.SelectedValue == null)
      {
        return Binding.DoNothing;
      }
      StaticParameterListModel property = contextEntity.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "Property");
      // Zero sub-parameters and several sub-parameters both bail out here, which is what lets
      // Single below succeed.
      if (property == null || property.SelectedValue == null || property.SelectedValue.SubParameter.Count() != 1)
      {
        return Binding.DoNothing;
      }
      return property.SelectedValue.SubParameter.Single().StaticParameterListValues;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
