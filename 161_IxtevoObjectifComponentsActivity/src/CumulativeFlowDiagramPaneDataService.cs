/*
 * Fills the cumulative flow diagram pane. For an existing diagram, CumulativeFlowDiagramService
 * computes the pane by command, and its name, context, data points, maximum value and count flag
 * are copied over. Without a diagram, only the owner id and an empty data point collection are
 * produced.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class CumulativeFlowDiagramPaneDataService : EntityViewDataServiceBase<CumulativeFlowDiagramPaneData, CumulativeFlowDiagram>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          CumulativeFlowDiagramPaneData resultViewData,
          object parentEntity,
          CumulativeFlowDiagram sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            int num = Math.Max(0, depth - 1);
            IEnumerable<object> data = new List<object>();
            if (sourceEntity != null)
            {
                // The incoming filter is forwarded to the command. The method returns right after
                // copying, so OwnerEntityId is never set on this path.
                CumulativeFlowDiagramPaneData paneData = (CumulativeFlowDiagramPaneData)ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService", "CalculateCumulativeFlowDiagramPane", sourceEntity, Enumerable.Empty<ViewData>(), filter);
                resultViewData.Name = paneData.Name;
                resultViewData.ContextActivityId = paneData.ContextActivityId;
                resultViewData.ContextActivityName = paneData.ContextActivityName;
                resultViewData.ContextPackageId = paneData.ContextPackageId;
                resultViewData.ContextPackageName = paneData.ContextPackageName;
                resultViewData.DataPoints = paneData.DataPoints;
                resultViewData.MaxValue = paneData.MaxValue;
                resultViewData.DisplayRequirementCount = paneData.DisplayRequirementCount;
                return;
            }
            if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            // The data list is still empty here, so the factory is given no entities and the pane
            // shows no data points.
            resultViewData.DataPoints = ViewDataServiceFactory.QueryViewDataCollection<CumulativeFlowDiagramPaneDataPointData>(session, data, depth, filter);
        }
    }
}
