/*
 * Builds the text of a Gantt bar's left, centre or right label. The parameter names the label
 * position, and five bound values give the label settings, the task kind, the value to show and
 * the workload and time units. The settings decide, per position and task kind, which property
 * kind the label shows, and that kind picks the formatting: workload and duration go through unit
 * converters with a localized unit name, dates follow the culture, and percentages use P2.
 * Mistyped inputs give Binding.DoNothing, while a null value or a None kind gives null.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class GanttTaskLabelTextConverter : IMultiValueConverter
  {
    public static GanttTaskLabelTextConverter Instance = new GanttTaskLabelTextConverter();

    /// <summary>
    /// These shared converters for workload and duration ticks are set up with TypeToConvertFrom as
    /// the matching unit enum type. They are always called with the array {ticks, unit, 0}.
    /// </summary>
    private static readonly CalculateTimeFromTicksWithUnitConverter WorklaodTicksWithUnitConverter = new CalculateTimeFromTicksWithUnitConverter()
      {
          TypeToConvertFrom = typeof(WorkloadUnit)
      };

    private static readonly CalculateTimeFromTicksWithUnitConverter DurationTicksWithUnitConverter = new CalculateTimeFromTicksWithUnitConverter()
      {
          TypeToConvertFrom = typeof(TimeUnit)
      };

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (!(parameter is string parameterValue))
      {
        return Binding.DoNothing;
      }

      // Exactly five values are expected, in the order settings, task kind, value, workload unit,
      // time unit.
      if (values.Count() != 5)
      {
        return Binding.DoNothing;
      }

      if (!(values[0] is GanttActivityLabelSettings settingsHolder))
      {
        return Binding.DoNothing;
      }

      GanttLabelTaskKind labelTaskType;
      switch (values[1])
      {
        case GanttLabelTaskKind o:
          labelTaskType = o;
          break;
        default:
          return Binding.DoNothing;
      }

      object baseValue = values[2];
      // A missing value returns null rather than Binding.DoNothing, so an existing label text is
      // cleared.
      if (baseValue is null)
      {
        return null;
      }



      WorkloadUnit workloadUnit;
      switch (values[3])
      {
        case WorkloadUnit workloadUnitHolder:
          workloadUnit = workloadUnitHolder;
          break;
        default:
          return Binding.DoNothing;
      }

      TimeUnit timeUnit;
      switch (values[4])
      {
        case TimeUnit timeUnitHolder:
          timeUnit = timeUnitHolder;
          break;
        default:
          return Binding.DoNothing;
      }

      // An unknown parameter keeps None, so the result is null.
      GanttActivityLabelPropertyKind labelPropertyKindForType = GanttActivityLabelPropertyKind.None;

      // Each position reads the settings property for the task kind. StandardTask and any kind not
      // listed fall to the default branch and use the standard-task setting.
      switch (parameterValue)
      {
        case "Left":

          switch (labelTaskType)
          {
            case GanttLabelTaskKind.MilestoneTask:
              labelPropertyKindForType = settingsHolder.MilestoneTaskLeftLabel;
              break;
            case GanttLabelTaskKind.ReferencedMilestoneTask:
              labelPropertyKindForType = settingsHolder.ReferencedMilestoneTaskLeftLabel;
              break;
            case GanttLabelTaskKind.FixedSummaryTask:
              labelPropertyKindForType = settingsHolder.FixedSummaryTaskLeftLabel;
              break;
            case GanttLabelTaskKind.SummaryTask:
              labelPropertyKindForType = settingsHolder.SummaryTaskLeftLabel;
              break;
            case GanttLabelTaskKind.ReferencedTask:
              labelPropertyKindForType = settingsHolder.ReferencedTaskLeftLabel;
              break;
            case GanttLabelTaskKind.FixedTask:
              labelPropertyKindForType = settingsHolder.FixedTaskLeftLabel;
              break;
            default:
              labelPropertyKindForType = settingsHolder.StandardTaskLeftLabel;
              break;
          }

          break;
        case "Center":

          // Milestones and referenced milestones never get a centre label, whatever the settings
          // say.
          switch (labelTaskType)
          {
            case GanttLabelTaskKind.MilestoneTask:
              labelPropertyKindForType = GanttActivityLabelPropertyKind.None;
              break;
            case GanttLabelTaskKind.ReferencedMilestoneTask:
              labelPropertyKindForType = GanttActivityLabelPropertyKind.None;
              break;
            case GanttLabelTaskKind.FixedSummaryTask:
              labelPropertyKindForType = settingsHolder.FixedSummaryTaskCenterLabel;
              break;
            case GanttLabelTaskKind.SummaryTask:
              labelPropertyKindForType = settingsHolder.SummaryTaskCenterLabel;
              break;
            case GanttLabelTaskKind.ReferencedTask:
              labelPropertyKindForType = settingsHolder.ReferencedTaskCenterLabel;
              break;
            case GanttLabelTaskKind.FixedTask:
              labelPropertyKindForType = settingsHolder.FixedTaskCenterLabel;
              break;
            default:
              labelPropertyKindForType = settingsHolder.StandardTaskCenterLabel;
              break;
          }

          break;
        case "Right":

          switch (labelTaskType)
          {
            case GanttLabelTaskKind.MilestoneTask:
              labelPropertyKindForType = settingsHolder.MilestoneTaskRightLabel;
              break;
            case GanttLabelTaskKind.ReferencedMilestoneTask:
              labelPropertyKindForType = settingsHolder.ReferencedMilestoneTaskRightLabel;
              break;
            case GanttLabelTaskKind.FixedSummaryTask:
              labelPropertyKindForType = settingsHolder.FixedSummaryTaskRightLabel;
              break;
            case GanttLabelTaskKind.SummaryTask:
              labelPropertyKindForType = settingsHolder.SummaryTaskRightLabel;
              break;
            case GanttLabelTaskKind.ReferencedTask:
              labelPropertyKindForType = settingsHolder.ReferencedTaskRightLabel;
              break;
            case GanttLabelTaskKind.FixedTask:
              labelPropertyKindForType = settingsHolder.FixedTaskRightLabel;
              break;
            default:
              labelPropertyKindForType = settingsHolder.StandardTaskRightLabel;
              break;
          }

          break;
      }

      switch (labelPropertyKindForType)
      {
        case GanttActivityLabelPropertyKind.None:
          return null;

        case GanttActivityLabelPropertyKind.Workload:
        case GanttActivityLabelPropertyKind.ActualWorkload:
          // Workload kinds show the converted number with two decimals followed by the localized
          // workload unit. For example, a converter result of 7.5 with unit text h gives "7.50 h"
          // in an English culture.
          return $"{WorklaodTicksWithUnitConverter.Convert(new object[] { baseValue, workloadUnit, 0 }, targetType, null, culture):N2} {GetLocalizedWorkloadUnit(workloadUnit)}";
        case GanttActivityLabelPropertyKind.StartDate:
        case GanttActivityLabelPropertyKind.ActualStart:
          // DateTime.ToString with a DateTimeFormatInfo uses the general format, so start values
          // show date and time. End values below use the short date pattern and show the date
          // only.
          return ((DateTime)baseValue).ToString(culture.DateTimeFormat);
        case GanttActivityLabelPropertyKind.EndDate:
        case GanttActivityLabelPropertyKind.ActualFinish:
          return ((DateTime)baseValue).ToString(culture.DateTimeFormat.ShortDatePattern);
        case GanttActivityLabelPropertyKind.WorkloadDeviation:
          // The value must be a Tuple<long, long> here. Both parts and the workload unit go to a
          // WorkloadAbsDifferenceConverter created for this call, and its result is shown with two
          // decimals and no unit.
          var (item1, item2) = (Tuple<long, long>)baseValue;
          var converter = new WorkloadAbsDifferenceConverter() { TypeToConvertFrom = typeof(WorkloadUnit) };
          return $"{converter.Convert(new object[] { item1, item2, workloadUnit }, targetType, null, culture):N2}";
        case GanttActivityLabelPropertyKind.PercentageDone:
          // The value passes through MultiplyDoubleConverter with parameter "0.01" and is
          // formatted with P2, which itself multiplies by 100, so a result of 0.425 shows as 42.50
          // %.
          return $"{MultiplyDoubleConverter.Instance.Convert(baseValue, targetType, "0.01", culture):P2}";
        case GanttActivityLabelPropertyKind.Duration:
          return $"{DurationTicksWithUnitConverter.Convert(new object[] { baseValue, timeUnit, 0 }, targetType, null, culture):N2} {GetLocalizedTimeUnit(timeUnit)}";
        case GanttActivityLabelPropertyKind.WorkloadAndDuration:
          // The tuple holds workload ticks first and duration ticks second. They are joined as
          // workload text, a semicolon and duration text, each with its own converter and
          // localized unit.
          var (workload, duration) = (Tuple<long, long>)baseValue;
          return $"{$"{WorklaodTicksWithUnitConverter.Convert(new object[] { workload, workloadUnit, 0 }, targetType, null, culture):N2} {GetLocalizedWorkloadUnit(workloadUnit)}"}; {$"{DurationTicksWithUnitConverter.Convert(new object[] { duration, timeUnit, 0 }, targetType, null, culture):N2} {GetLocalizedTimeUnit(timeUnit)}"}";

        default:
          // Any other property kind shows the bound value unchanged.
          return baseValue;
      }
    }

    /// <summary>
    /// Looks up a key built from the enum's full type name, a '+' and the member name. An empty
    /// result or one starting with '@' falls back to the member name itself.
    /// </summary>
    private static string GetLocalizedWorkloadUnit(WorkloadUnit workloadUnit)
    {
      var value = LocalizationManager.Instance.LocalizeString(workloadUnit.GetType().FullName + '+' + workloadUnit);
      return string.IsNullOrEmpty(value) || value.StartsWith("@")
        ? workloadUnit.ToString()
        : value;
    }

    /// <summary>
    /// Uses the same key format and fallback as the workload unit lookup, applied to time units.
    /// </summary>
    private static string GetLocalizedTimeUnit(TimeUnit timeUnit)
    {
      var obj = timeUnit.GetType().FullName + '+' + timeUnit;
      var value = LocalizationManager.Instance.LocalizeString(obj);
      return string.IsNullOrEmpty(value) || value.StartsWith("@") ? timeUnit.ToString() : value;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
  }
}
