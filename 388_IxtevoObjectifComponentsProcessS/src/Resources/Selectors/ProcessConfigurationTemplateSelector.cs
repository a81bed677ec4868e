/*
 * Resolves the template for an action or guard view model, using its FullTypeName directly as the
 * resource key.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Selectors
{
  /// <summary>
  /// Selects the data template for a specific <see cref="ProcessActionViewModel"/> or <see cref="ProcessGuardViewModel"/>
  /// </summary>
  public class ProcessConfigurationTemplateSelector : DataTemplateSelector
  {
    /// <inheritdoc />
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is ProcessActionViewModel)
      {
        var actionModel = item as ProcessActionViewModel;
        // Each action type needs a DataTemplate resource keyed by its full type name. A missing
        // key gives null, and a resource that is not a DataTemplate fails the cast.
        return (DataTemplate)Application.Current.TryFindResource(actionModel.FullTypeName);
      }

      else if (item is ProcessGuardViewModel)
      {
        var guardModel = item as ProcessGuardViewModel;
        return (DataTemplate)Application.Current.TryFindResource(guardModel.FullTypeName);
      }
      // Anything else, null included, gets no template.
      return null;
    }
  }
}
