/*
 * Builds slices for the workload-per-state chart from the data points' "VALUE" entries, and
 * formats their tooltips either as workload in person-days or as a count, depending on the context
 * kind. Unlike the stereotype chart, no slices are produced when no point has a value; CreateDummy
 * supplies a separate placeholder point with a ready-made tooltip. A total within 0.001 of zero
 * marks every slice as a placeholder with value 1, and GetTooltip then shows "0" so the user sees
 * the real amount rather than the 1 used for drawing.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
  /// <summary>
  /// Macro to help create WorkloadPerStateDataPoints
  /// </summary>
  public static class DashBoardWorkloadPerStateDataPointsService
  {
    /// <summary>
    /// Creates a collection of <see cref="DashBoardWorkloadPerStateDataPoint"/>
    /// </summary>
    public static IEnumerable<DashBoardWorkloadPerStateDataPoint> CreateDashBoardWorkloadPerStateDataPoints(WorkloadOrCountContextKind contextKind, IEnumerable<DashBoardItemChartDataPointViewModel> dataPoints)
    {
      // Only points with a "VALUE" entry are kept, and name and value are read once so the sum and
      // the loop work from the same list.
      var dataPointCopies = dataPoints.Where(dp=>dp.YValues.ContainsKey("VALUE")).Select(dp => new Tuple<string, double>(dp.Name, dp.YValues["VALUE"])).ToList();

      if (dataPointCopies.Count == 0)
      {
        yield break;
      }

      var dataPointSum = dataPointCopies.Sum(dp => dp.Item2);
      var dataPointCount = dataPointCopies.Count;

      // Equal slices of 1 keep the chart drawable when the values total zero; the percentage then
      // comes from the item count instead.
      var showPlaceholderValue = IsZero(dataPointSum);

      foreach (var dataPointCopy in dataPointCopies)
      {
        yield return new DashBoardWorkloadPerStateDataPoint
        {
          Label = dataPointCopy.Item1,
          Value = showPlaceholderValue ? 1 : dataPointCopy.Item2,
          ValueAsPercentage = GetPercentageAsString(dataPointCount, dataPointSum, dataPointCopy.Item2),
          IsPlaceholderValue = showPlaceholderValue
        };
      }
    }

    public static string GetTooltip(WorkloadOrCountContextKind contextKind, DashBoardWorkloadPerStateDataPoint dataPoint)
    {
      switch (contextKind)
      {
        case WorkloadOrCountContextKind.Workload:
          {
            // {2:0.##} shows at most two decimals in the current culture, e.g. 2.5 as 2.5 and 3 as
            // 3, followed by the person-days suffix.
            string toolTipFormatString ="{0}" + Environment.NewLine + "{1}: {2:0.##}{3} - {4}";
            var suffixTextWorkload = (string)(object)LocalizationService.Localize("WorkloadPerStateChartItemTooltipSuffix_Workload");
            var suffixTextPersonDays = (string)(object)LocalizationService.Localize("WorkloadPerStateChartItemTooltipSuffix_Workload_PersonDays");
            if (dataPoint.IsPlaceholderValue)
            {
              return string.Format(LocalizationService.GetCurrentCulture(), toolTipFormatString, dataPoint.Label, suffixTextWorkload, "0", suffixTextPersonDays, dataPoint.ValueAsPercentage);
            }

            return string.Format(LocalizationService.GetCurrentCulture(), toolTipFormatString, dataPoint.Label, suffixTextWorkload, dataPoint.Value, suffixTextPersonDays, dataPoint.ValueAsPercentage);
          }

        case WorkloadOrCountContextKind.Count:
          {
            // Count shows the value rounded to a whole number, with no unit suffix.
            string toolTipFormatString ="{0}" + Environment.NewLine + "{1}: {2:0} - {3}";
            var suffixText = (string)(object)LocalizationService.Localize("WorkloadPerStateChartItemTooltipSuffix_Count");
            if (dataPoint.IsPlaceholderValue)
            {
              return string.Format(LocalizationService.GetCurrentCulture(), toolTipFormatString, dataPoint.Label, suffixText, "0", dataPoint.ValueAsPercentage);
            }

            return string.Format(LocalizationService.GetCurrentCulture(), toolTipFormatString, dataPoint.Label, suffixText, dataPoint.Value, dataPoint.ValueAsPercentage);
          }
      }

      // Any other context kind gets an empty tooltip.
      return string.Empty;
    }

    private static string GetPercentageAsString(int itemCount, double totalValue, double specificValue)
    {
      // A zero total splits 100% evenly by item count, e.g. 4 items give 25% each; otherwise
      // values 2.5 and 7.5 of 10 give 25% and 75%.
      if (IsZero(totalValue))
      {
        var totalperc = Math.Round((100d / itemCount));

        return string.Format("{0}%", totalperc);
      }

      var percentage = Math.Round((100 / totalValue) * specificValue);

      return string.Format("{0}%", percentage);
    }

    private static bool IsZero(double value)
    {
      // The 0.001 tolerance absorbs floating-point residue, so a sum like 0.0004 counts as zero.
      return Math.Abs(value) < 0.001;
    }

    /// <summary>
    /// Creates a dummy DashBoardWorkloadPerStateDataPoint
    /// </summary>
    public static DashBoardWorkloadPerStateDataPoint CreateDummy()
    {
      // Value 1 gives a single full slice to draw, and the tooltip is filled in here with the
      // localized no-values text.
      return new DashBoardWorkloadPerStateDataPoint
      {
        Value=1,
        Tooltip = (string) (object) LocalizationService.Localize("DashBoardChart_Error_NoValues")
      };
    }
  }
}
