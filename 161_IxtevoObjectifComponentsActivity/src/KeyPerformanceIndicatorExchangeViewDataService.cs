/*
 * Copies key performance indicator values between the entity and its exchange view data.
 * CopyFromEntity and CopyToEntity move the same set of schedule, workload and cost fields in
 * opposite directions, so a field added to one must also be added to the other for a round trip.
 * CreateEntity returns a bare indicator whatever the parent, and CopyToEntity then fills and saves
 * it.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class KeyPerformanceIndicatorExchangeViewDataService : EntityViewDataServiceBase<KeyPerformanceIndicatorExchangeViewData, KeyPerformanceIndicator>
	{
		protected override void CopyFromEntity(RiaSession session, KeyPerformanceIndicatorExchangeViewData resultViewData, 
			object parentEntity, KeyPerformanceIndicator sourceEntity, Type entityType, 
			int depth, IEnumerable<Filter> filter)
        {
            // A null source leaves the view data as the base class supplied it, including
            // OwnerEntityId.
            if (sourceEntity != null)
            {
                // Values are copied as they are; nothing is recomputed here, so indices and
                // estimates reflect whatever was stored on the entity.
                resultViewData.PlannedValue = sourceEntity.PlannedValue;
                resultViewData.EarnedValue = sourceEntity.EarnedValue;
                resultViewData.StoriesCompletedWorkload = sourceEntity.StoriesCompletedWorkload;
                resultViewData.ScheduledPerformanceIndex = sourceEntity.ScheduledPerformanceIndex;
                resultViewData.Date = sourceEntity.Date;
                resultViewData.EstimatedCompletion = sourceEntity.EstimatedCompletion;
                resultViewData.EstimateAtComplete = sourceEntity.EstimateAtComplete;
                resultViewData.WorkloadPerformanceIndex = sourceEntity.WorkloadPerformanceIndex;
                resultViewData.ActualWorkload = sourceEntity.ActualWorkload;
                resultViewData.StoriesPlannedWorkload = sourceEntity.StoriesPlannedWorkload;
                resultViewData.PlannedValueCosts = sourceEntity.PlannedValueCosts;
                resultViewData.EarnedValueCosts = sourceEntity.EarnedValueCosts;
                resultViewData.ScheduledPerformanceIndexCosts = sourceEntity.ScheduledPerformanceIndexCosts;
                resultViewData.EstimatedCompletionCosts = sourceEntity.EstimatedCompletionCosts;
                resultViewData.EstimateAtCompleteCosts = sourceEntity.EstimateAtCompleteCosts;
                resultViewData.ActualCosts = sourceEntity.ActualCosts;
                resultViewData.CostsPerformanceIndex = sourceEntity.CostsPerformanceIndex;
                // The owner id is recorded only when a parent is supplied; a standalone indicator
                // gets none.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

		protected override void CopyToEntity(RiaSession session, KeyPerformanceIndicator targetEntity, KeyPerformanceIndicatorExchangeViewData sourceViewData)
		{
			// Every field overwrites the entity, so view data with unset fields replaces stored
			// values with their defaults rather than keeping them.
			targetEntity.PlannedValue = sourceViewData.PlannedValue;
			targetEntity.EarnedValue = sourceViewData.EarnedValue;
			targetEntity.StoriesCompletedWorkload = sourceViewData.StoriesCompletedWorkload;
			targetEntity.ScheduledPerformanceIndex = sourceViewData.ScheduledPerformanceIndex;
			// Date is transferred like the numeric values, with no conversion between the entity
			// and the view data.
			targetEntity.Date = sourceViewData.Date;
			targetEntity.EstimatedCompletion = sourceViewData.EstimatedCompletion;
			targetEntity.EstimateAtComplete = sourceViewData.EstimateAtComplete;
			targetEntity.WorkloadPerformanceIndex = sourceViewData.WorkloadPerformanceIndex;
			targetEntity.ActualWorkload = sourceViewData.ActualWorkload;
			targetEntity.StoriesPlannedWorkload = sourceViewData.StoriesPlannedWorkload;
			targetEntity.PlannedValueCosts = sourceViewData.PlannedValueCosts;
			targetEntity.EarnedValueCosts = sourceViewData.EarnedValueCosts;
			targetEntity.ScheduledPerformanceIndexCosts = sourceViewData.ScheduledPerformanceIndexCosts;
			targetEntity.EstimatedCompletionCosts = sourceViewData.EstimatedCompletionCosts;
			targetEntity.EstimateAtCompleteCosts = sourceViewData.EstimateAtCompleteCosts;
            targetEntity.ActualCosts = sourceViewData.ActualCosts;
			targetEntity.CostsPerformanceIndex = sourceViewData.CostsPerformanceIndex;
			// Saving happens after all the assignments, so a new indicator from CreateEntity is
			// persisted with its full set of values.
			session.SaveOrUpdate(targetEntity);
		}

		protected override KeyPerformanceIndicator CreateEntity(RiaSession session, object parentEntity)
		{
			// The parent plays no part in the new indicator.
			return new KeyPerformanceIndicator();
		}
	}
}
