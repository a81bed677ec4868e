/*
 * Turns dashboard chart data points into calculated-property points with a percentage share each,
 * and builds the tooltip text for them. Only points that have a "VALUE" Y value are used. If there
 * are none, or their sum is zero or negative, a single placeholder point with Value 1 is yielded
 * instead of real points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.ChartDataPoints;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services {
  public static class DashBoardCalculatedPropertyChartDataPointsService {
    public static IEnumerable<DashBoardCalculatedPropertyChartDataPoint> CreateDashBoardCalculatedPropertyChartDataPoints(
      IEnumerable<DashBoardItemChartDataPointViewModel> dataPoints) {
      // The result is produced with yield, so this filtering runs only when the caller first
      // enumerates it. The input is read once into a list so that the sum and the loop see the
      // same points.
      var validDataPoints = dataPoints.Where(cur => cur.YValues.ContainsKey("VALUE")).ToList();
      
      var dataPointSum = validDataPoints.Sum(cur => cur.YValues["VALUE"]);
      var dataPointCount = validDataPoints.Count;
      
      if(!validDataPoints.Any() || dataPointSum <= 0) {
        yield return new DashBoardCalculatedPropertyChartDataPoint() {
          Value = 1,
          IsPlaceholder = true
        };
      }
      else {
        foreach(var dataPoint in validDataPoints) {
          var dataPointLabel = dataPoint.Name;
          var dataPointValue = dataPointSum > 0 ? dataPoint.YValues["VALUE"] : 0;
          // Example: values 1 and 3 give a sum of 4, so the shares are 100/4*1 = "25%" and 100/4*3
          // = "75%".
          var dataPointValueAsPercentage = dataPointSum > 0 ? GetPercentageAsString(dataPointSum, dataPointValue) : GetPercentageAsString(dataPointCount, 0);
          
          yield return new DashBoardCalculatedPropertyChartDataPoint {
            Label = dataPointLabel,
            Value = dataPointValue,
            ValueAsPercentage = dataPointValueAsPercentage
          };
        }
      }
    }

    private static string GetPercentageAsString(double totalValue, double specificValue){
      // Math.Round uses banker's rounding by default, so a share of 12.5 becomes "12%" and 13.5
      // becomes "14%".
      return string.Format("{0}%", Math.Round(100.0 / totalValue * specificValue));
    }

    public static string GetTooltip(DashBoardCalculatedPropertyChartDataPoint dataPoint) {
      if(dataPoint.IsPlaceholder) {
        return LocalizationService.Localize("DashBoardChart_Error_NoValues");
      }
      
      // The label is on the first line, and the value is rounded to a whole number by "{1:0}"
      // before the percentage text.
      var tooltip = "{0}" + Environment.NewLine + "{1:0} - {2}";
      
      return string.Format(
        LocalizationService.GetCurrentCulture(),   
        tooltip,
        dataPoint.Label,
        dataPoint.Value,
        dataPoint.ValueAsPercentage
      );
    }
  }
}
