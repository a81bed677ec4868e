/*
 * Turns a read-only collection of input parameters into a localized label, or null when there is
 * nothing worth labelling. Convert looks up three parameters by id and returns null if any of them
 * is missing, if all three values are empty, or if all three equal the same placeholder literal.
 * Otherwise it localizes the text of the converter parameter. ConvertBack is not supported.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  internal class ObjectNotNullToParameterConverter : IValueConverter
  {
    public static ObjectNotNullToParameterConverter Instance = new ObjectNotNullToParameterConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // only meant to hide status label notification text box
      var statementConfigurations = value as ReadOnlyObservableCollection<InputParameterModel>;
      // Any other value type gives null, including other collection types holding the same items,
      // because only this exact collection type passes the cast.
      if (statementConfigurations == null)
      {
        return null;
      }
      // if all string configurations are null or empty, we do not want to show a notification type name
      InputParameterModel subject = statementConfigurations.FirstOrDefault((InputParameterModel p) => p.Id == "EmailSubject");
      InputParameterModel content = statementConfigurations.FirstOrDefault((InputParameterModel p) => p.Id == "EmailContent");
      InputParameterModel additionalInformation = statementConfigurations.FirstOrDefault((InputParameterModel p) => p.Id == "SystemNotificationContent");
      // All three ids must be present, so one missing entry hides the label even if the others
      // carry text.
      if (subject == null || content == null || additionalInformation == null)
      {
        return null;
      }
      // A value that is not a string counts as empty here, because the "as string" cast yields
      // null for it.
      if (string.IsNullOrEmpty(subject.Value as string) && string.IsNullOrEmpty(content.Value as string) && string.IsNullOrEmpty(additionalInformation.Value as string))
      {
        return null;

      }
      // if all strings are equal to default placeholder, we do not want to show a notification type name
      if (subject.Value is string &&
          (subject.Value as string).Equals("<MAIL_PLACEHOLDER_DEFAULT>") &&
          content.Value is string &&
          (content.Value as string).Equals("<MAIL_PLACEHOLDER_DEFAULT>") &&
          additionalInformation.Value is string &&
          (additionalInformation.Value as string).Equals("<MAIL_PLACEHOLDER_DEFAULT>"))
      {
        // All three must match the placeholder, so one real text among them keeps the label
        // visible.
        return null;
      }
      // The binding must supply a ConverterParameter, since ToString is called on it without a
      // null check.
      return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(parameter.ToString());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException(); 
    }
  }
}
