/*
 * Turns a boolean Gantt warning flag into a localized tooltip text, with the converter parameter
 * naming which warning is meant. A false flag or an unknown parameter gives an empty string.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
  public class GanttChartBoolToLocalizedStringConverter : IValueConverter
  {
    public static GanttChartBoolToLocalizedStringConverter Instance = new GanttChartBoolToLocalizedStringConverter();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null or Binding.DoNothing counts as false, so no warning text is shown.
      if (value == null || value == Binding.DoNothing)
      {
        value = false;
      }

      // A long flag counts as true when it is non-zero: 3 gives the warning text and 0 gives an
      // empty string.
      if (value is long longValue)
      {
        value = longValue != 0L;
      }

      // Each known parameter maps to its own localization key. The flag only decides between that
      // localized text and an empty string.
      switch (parameter as string)
      {
        case "RestrictionNotPossible":
          return (bool)value ? LocalizationManager.Instance.Localize("GanttChart_ToolTip_Warning_RestrictionNotPossible") : string.Empty;
        case "HasViolatedStart":
          return (bool)value ? LocalizationManager.Instance.Localize("GanttChart_ToolTip_Warning_ViolatedStart") : string.Empty;
        case "HasViolatedEnd":
          return (bool)value ? LocalizationManager.Instance.Localize("GanttChart_ToolTip_Warning_ViolatedEnd") : string.Empty;
        case "IsProgramActivity":
          return (bool)value ? LocalizationManager.Instance.Localize("GanttChart_ToolTip_Warning_IsProgramActivity") : string.Empty;
      }

      return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
  }
}
