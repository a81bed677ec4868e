/*
 * Builds a transition label from its view model: the event type name, then the localized guard
 * names in brackets, then the localized action names after a slash. A value that is not a
 * transition model gives an empty string. The constructor is private, so the shared Instance is
 * the only object this code creates.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  /// <summary>
  /// Converts the content of a state machine transition label depending on its model. <br/>
  /// - EventName [Guards] / Actions
  /// </summary>
  public class TransitionLabelContentConverter : IValueConverter
  {
    /// <summary>
    /// Shared instance
    /// </summary>
    public static TransitionLabelContentConverter Instance = new();

    /// <summary>
    /// Private Ctor
    /// </summary>
    private TransitionLabelContentConverter()
    { }

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string label = string.Empty;

      if (value is ProcessStateMachineTransitionLinkSemanticViewModel)
      {
        var transitionModel = value as ProcessStateMachineTransitionLinkSemanticViewModel;

        label = transitionModel.EventTypeName;

        // For example, event "Start" with guards A and B and action C gives "Start [A, B] / C",
        // with each guard and action name localized.
        for (int i = 0; i < transitionModel.Guards.Count; i++)
        {
          if (i == 0)
          {
            label += " [";
          }
          else
          {
            label += ", ";
          }

          // A null localization result adds nothing, because appending a null string leaves the
          // label unchanged.
          label += UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.Localize(transitionModel.Guards[i].Name)?.ToString();
        }

        // The bracket closes only when the first guard opened it, so a transition without guards
        // shows no brackets at all.
        if (transitionModel.Guards.Count > 0)
        {
          label += "]";
        }

        // With no actions, the slash separator is left out as well.
        for (int i = 0; i < transitionModel.Actions.Count; i++)
        {
          if (i == 0)
          {
            label += " / ";
          }
          else
          {
            label += ", ";
          }

          label += UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.Localize(transitionModel.Actions[i].Name)?.ToString();
        }
      }
      return label;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
