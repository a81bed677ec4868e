/*
 * Picks the template for a guard's value editor from a list of static parameters. Convert follows
 * the first "ContextEntity" parameter to its selected value, then to that value's "Property"
 * sub-parameter. It maps the property's selected value kind to one of seven templates that are
 * resolved once in the static constructor. A missing link on that path, or an unmapped kind, gives
 * a fresh empty DataTemplate rather than null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  public class StaticParameterListToContentTemplateConverter : IValueConverter
  {
    /// <summary>
    /// Instance of the <see cref="StaticParameterListToContentTemplateConverter"/>.
    /// </summary>
    public static readonly StaticParameterListToContentTemplateConverter Instance;
    private static DataTemplate _textDataTemplate;
    private static DataTemplate _numberDataTemplate;
    private static DataTemplate _doubleDataTemplate;
    private static DataTemplate _booleanDataTemplate;
    private static DataTemplate _dateTimeDataTemplate;
    private static DataTemplate _enumDataTemplate;
    private static DataTemplate _referenceDataTemplate;

    /// <summary>
    /// This runs once, on first use of the type, and needs Application.Current and the resources to
    /// exist by then. A key that is not found at that moment stays an empty template for the life
    /// of the process, even if the resource is added later.
    /// </summary>
    static StaticParameterListToContentTemplateConverter()
    {
      Instance = new();
      _textDataTemplate = Application.Current.TryFindResource("PropertyGuardValueTextDataTemplate") as DataTemplate ?? new DataTemplate();
      _numberDataTemplate = Application.Current.TryFindResource("PropertyGuardValueNumberDataTemplate") as DataTemplate ?? new DataTemplate();
      _doubleDataTemplate = Application.Current.TryFindResource("PropertyGuardValueDoubleDataTemplate") as DataTemplate ?? new DataTemplate();
      _booleanDataTemplate = Application.Current.TryFindResource("PropertyGuardValueBooleanDataTemplate") as DataTemplate ?? new DataTemplate();
      _dateTimeDataTemplate = Application.Current.TryFindResource("PropertyGuardValueDateTimeDataTemplate") as DataTemplate ?? new DataTemplate();
      _enumDataTemplate = Application.Current.TryFindResource("PropertyGuardValueEnumDataTemplate") as DataTemplate ?? new DataTemplate();
      _referenceDataTemplate = Application.Current.TryFindResource("PropertyGuardValueReferenceDataTemplate") as DataTemplate ?? new DataTemplate();
    }

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      IEnumerable<StaticParameterListModel> staticParameterListModels =
        value as IEnumerable<StaticParameterListModel>;

      // A null value, a value of another type and an empty list all end in an empty template.
      if (staticParameterListModels == null || !staticParameterListModels.Any())
      {
        return new DataTemplate();
      }
      StaticParameterListModel contextEntity = staticParameterListModels.FirstOrDefault(para => para.Id == "ContextEntity");
      if (contextEntity == null || contextEntity.SelectedValue == null)
      {
        return new DataTemplate();
      }
      // The search runs in the sub-parameters of the selected context entity, not in the outer
      // list.
      StaticParameterListModel property = contextEntity.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "Property");
      if (property == null || property.SelectedValue == null)
      {
        return new DataTemplate();
      }

      // For example, a property whose selected kind is Number gets the number template. DateTime
      // and OffsetDateTime share the date template, and both enumeration kinds share the enum
      // template.
      switch (property.SelectedValue.ValueKind)
      {
        case ConfigurationParameterValueKind.Text:
          return _textDataTemplate;
        case ConfigurationParameterValueKind.Number:
          return _numberDataTemplate;
        case ConfigurationParameterValueKind.Double:
          return _doubleDataTemplate;
        case ConfigurationParameterValueKind.Boolean:
          return _booleanDataTemplate;
        case ConfigurationParameterValueKind.DateTime:
        case ConfigurationParameterValueKind.OffsetDateTime:
          return _dateTimeDataTemplate;
        case ConfigurationParameterValueKind.ObjectTypeEnumeration:
        case ConfigurationParameterValueKind.ObjectStateEnumeration:
          return _enumDataTemplate;
          case ConfigurationParameterValueKind.Type:
            return _referenceDataTemplate;
        // Any kind not listed gets a new empty template on each call.
        default:
          return new DataTemplate();
      }
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
