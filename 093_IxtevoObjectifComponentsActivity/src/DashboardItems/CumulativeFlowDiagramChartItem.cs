/*
 * Turns the cumulative flow diagram calculation's result into chart points, one per date, carrying
 * the stories' workload or count in four states: defined, development, testing and realized.
 * Points are taken in the order the calculation supplies them, without re-sorting.
 * GetDevianceContextElementID resolves the stored chart entity and returns the id of the element
 * it reports on, which is its activity or, failing that, its package.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems {
  public class CumulativeFlowDiagramChartItem : DashBoardChartItemBase, IDevianceContextElementDashboardItem {
    public override Type GetDashBoardCalculation() {
      return typeof(DashboardCalculation.CumulativeFlowDiagramCalculation);
    }

    public override void CopyCalculationDataToItem(RiaSession session,
      IElement contextElement,
      ViewData calculationResult,
      ref DashBoardItemChartViewData resultViewData) {
      var viewData = calculationResult as CumulativeFlowDiagramPaneData;
      if (viewData == null) {
        return;
      }

      foreach (var entry in viewData.DataPoints.Items) {
        // DISPLAYCOUNT is repeated on every point as 1.0 or 0.0 because YValues holds only
        // doubles; the same flag is also sent once as a bool in AddtionalChartData.
        resultViewData.DashBoardItemChartDataPoints.Add(new DashBoardItemChartDataPointViewData {
          XValue = entry.Date,
          YValues = new Dictionary<string, double> {
            { "DEFINED", entry.DefinedStoriesWorkloadOrCount },
            { "DEVELOPMENT", entry.DevelopmentStoriesWorkloadOrCount },
            { "TESTING", entry.TestingStoriesWorkloadOrCount },
            { "REALIZED", entry.RealizedStoriesWorkloadOrCount },
            { "DISPLAYCOUNT", viewData.DisplayRequirementCount ? 1.0 : 0.0 },
          },
        });
      }
      resultViewData.MaxValue = viewData.MaxValue;
      resultViewData.ContextElementName = viewData.Name;
      resultViewData.AddtionalChartData = new Dictionary<string, object> { { "DISPLAYCOUNT", viewData.DisplayRequirementCount } };
    }

    /// <summary>
    /// Returns null when the context is not a CumulativeFlowDiagram, or when it has neither a
    /// context activity nor a context package. When both are set, the activity wins.
    /// </summary>
    public EntityId GetDevianceContextElementID(
      RiaSession session,
      IElement contextElement) {
      EntityId entityId = EntityService.GetEntityId(session, contextElement);
      var chartInstance = EntityService.QueryEntity(session,
        entityId) as CumulativeFlowDiagram;
      if (chartInstance == null) {
        return null;
      }

      IElement result = chartInstance.ContextActivity;
      if (result == null) {
        result = chartInstance.ContextPackage;
      }
      if (result == null) {
        return null;
      }

      return EntityService.GetEntityId(session, result);
    }
  }
}
