/*
 * Builds the view data for one contained-requirement row of the replace-requirement dialog from a
 * containment relationship. An existing relationship gives a queried view of its target
 * requirement and the id of its Parent. Without a relationship, the owner id comes from the parent
 * entity, and the target requirement view is initialised from that parent instead of being
 * queried.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ReplaceRequirementContainedReqViewDataService : EntityViewDataServiceBase<ReplaceRequirementContainedReqViewData, ContainsReqRship>
    {
        protected override void CopyFromEntity(RiaSession session, ReplaceRequirementContainedReqViewData resultViewData, object parentEntity, ContainsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildCountsDepth = Math.Max(0, depth - 1);

            // The parent entity is also the input for initialising an empty target view when no
            // relationship exists.
            object reqDetailFilters = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts viewGrandChildDependentComponents = null;
                // Grand-child counts are fetched only at depth 1 and otherwise stay null when
                // passed to the nested query.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    viewGrandChildDependentComponents = GetGrandChildCounts(session, sourceEntityId);
                }

                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.TargetRequirement, grandChildCountsDepth, filter, viewGrandChildDependentComponents);
                }
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // This runs even when parentEntity is null, so a new row always carries an
                // initialised target requirement view.
                resultViewData.TargetRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, reqDetailFilters, grandChildCountsDepth, filter);
            }
        }
    }
}
