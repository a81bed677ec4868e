/*
 * Builds the cumulative flow diagram exchange for an element. CumulativeFlowDiagramService
 * computes the data points, and each is converted through the data point view data service. A
 * source that is not an IElement produces an empty point collection rather than a null one.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class CumulativeFlowDiagramExchangeViewDataService
    : EntityViewDataServiceBase<CumulativeFlowDiagramExchangeViewData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, CumulativeFlowDiagramExchangeViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      IEnumerable<CumulativeFlowDiagramDataPoint> cumulativeFlowDiagramDataPoints = new List<CumulativeFlowDiagramDataPoint>();
      Activity activity = null;

      IElement element = sourceEntity as IElement;
      if (element != null)
      {
        cumulativeFlowDiagramDataPoints = new CumulativeFlowDiagramService().CalculateCumulativeFlowDiagramDataPoints(session, element);
      }

      // Points are converted at the caller's depth, while the activity reference below uses the
      // reduced childDepth. For example, depth 2 gives childDepth 1, and depth 0 stays at 0.
      resultViewData.CumulativeFlowDiagramDataPoints = ViewDataServiceFactory.QueryViewDataCollection<CumulativeFlowDiagramExchangeDataPointViewData>(session, cumulativeFlowDiagramDataPoints, depth, filter);
      if (activity != null)
      {
        resultViewData.ActivityReferenceExchangeView = ViewDataServiceFactory.QueryViewData<ActivityReferenceExchangeViewData>(session, activity, childDepth, filter);
      }
    }
  }
}
