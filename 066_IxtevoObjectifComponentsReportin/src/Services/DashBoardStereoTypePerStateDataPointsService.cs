/*
 * Turns chart data points into slices for the stereotype-per-state chart, each with a label, a
 * value and a rounded percentage share, and builds the hover text for a slice. Only points
 * carrying a "VALUE" entry count. When none do, a single placeholder slice takes their place, and
 * GetTooltip shows a localized no-values message for it.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
  /// <summary>
  /// Macro to help create StereoTypePerStateDataPoints
  /// </summary>
  public static class DashBoardStereoTypePerStateDataPointsService
  {
    /// <summary>
    /// Creates a collection of <see cref="DashBoardStereoTypePerStateDataPoint"/>
    /// </summary>
    public static IEnumerable<DashBoardStereoTypePerStateDataPoint> CreateDashBoardStereoTypePerStateDataPoints(IEnumerable<DashBoardItemChartDataPointViewModel> dataPoints)
    {
      // Points without a "VALUE" key are dropped before summing, so they affect neither the total
      // nor the percentages.
      var dataPointCopies = dataPoints.Where(cur => cur.YValues.ContainsKey("VALUE")).ToList();
      if (!dataPointCopies.Any())
      {
        yield return new DashBoardStereoTypePerStateDataPoint {Value = 1, IsPlaceholder = true};
      }
      else
      {
        var dataPointSum = dataPointCopies.Sum(cur => cur.YValues["VALUE"]);
        var dataPointCount = dataPointCopies.Count;
        foreach (var dataPointCopy in dataPointCopies)
        {
          var label = dataPointCopy.Name;
          // When the sum is zero or negative, every slice gets value 1 and an equal share by
          // count, e.g. three points give 33% each; otherwise values 3 and 1 give 75% and 25%.
          var value  = dataPointSum > 0 ? dataPointCopy.YValues["VALUE"] : 1;
          var percentage = dataPointSum > 0 ? GetPercentageAsString(dataPointSum, value) : GetPercentageAsString(dataPointCount, 1);

          yield return new DashBoardStereoTypePerStateDataPoint {Label = label, Value = value, ValueAsPercentage = percentage};
        }
      }
    }

    private static string GetPercentageAsString(double totalValue, double specificValue)
    {
      // Math.Round uses banker's rounding here, so a share of exactly 12.5 (one of eight equal
      // slices) becomes 12.
      var percentage = Math.Round((100 / totalValue) * specificValue);

      return string.Format("{0}%", percentage);
    }

    public static string GetTooltip(DashBoardStereoTypePerStateDataPoint dataPoint)
    {
      if (dataPoint.IsPlaceholder)
      {
        return (string) (object) LocalizationService.Localize("DashBoardChart_Error_NoValues");
      }

      string toolTipFormatString ="{0}" + Environment.NewLine + "{1}: {2:0} - {3}";
      var suffixText = (string)(object)LocalizationService.Localize("StereoTypePerStateChartItemTooltipSuffix");
      var tooltip = string.Format(LocalizationService.GetCurrentCulture(), toolTipFormatString, dataPoint.Label, suffixText, dataPoint.Value, dataPoint.ValueAsPercentage);

      return tooltip;
    }
  }
}
