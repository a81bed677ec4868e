/*
 * Picks which DataTemplate the derive-requirements wizard shows for its current step. It is a
 * one-way binding converter whose two templates are set from XAML, and only a known step enum
 * value selects a template.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Converters
{
  public class DeriveRequirementsFromProjectDialogWizardStepTemplateConverter : IValueConverter
  {
    #region Properties
    public DataTemplate SettingTemplate { get; set; }

    public DataTemplate RequirementsSelectionTemplate { get; set; }
    #endregion Properties

    #region Public Methods
    /// <summary>
    /// A boxed SettingsStep returns SettingTemplate and RequirementsDeriveStep returns
    /// RequirementsSelectionTemplate. Any other input, such as null, a non-enum value or another
    /// enum member, returns null, so no template is applied.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      DeriveRequirementsFromProjectDialogWizardStep val;
      if (value is DeriveRequirementsFromProjectDialogWizardStep)
      {
        val = (DeriveRequirementsFromProjectDialogWizardStep)value;
      }
      else
      {
        return null;
      }

      switch (val)
      {
        case DeriveRequirementsFromProjectDialogWizardStep.SettingsStep:
          return SettingTemplate;
        case DeriveRequirementsFromProjectDialogWizardStep.RequirementsDeriveStep:
          return RequirementsSelectionTemplate;
        default:
          return null;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
    #endregion Public Methods
  }
}
