/*
 * Builds the data for a dialog that lists one use case flow and its steps. CopyFromEntity copies
 * the flow's name and turns its filtered steps into UseCaseFlowStepViewData items at the same
 * depth. It records the owner's id, falling back to the parent entity when there is no flow.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class SelectFlowStepDialogDataService : EntityViewDataServiceBase<SelectFlowStepDialogData, UseCaseFlow>
    {
        protected override void CopyFromEntity(RiaSession session, SelectFlowStepDialogData resultViewData, object parentEntity, UseCaseFlow sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts currentStepsGrandChildCounts = null;

                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // on to the step collection query.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    currentStepsGrandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Name;
                // Steps go through GetItems with the filter under the UseCaseFlowSteps name before
                // conversion.
                var flowSteps = GetItems(session, sourceEntity.UseCaseFlowSteps, "UseCaseFlowSteps", filter);
                // The depth and filter are passed on unchanged, together with the counts from
                // above.
                resultViewData.FlowSteps = ViewDataServiceFactory.QueryViewDataCollection<UseCaseFlowStepViewData>(session, flowSteps, depth, filter, currentStepsGrandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
