/*
 * Converts a Requirement or its revision into RealizeRequirementViewData: identifier, name,
 * planned workload, fixed flag, stereotype and current-state details, plus an accumulated planned
 * workload summed over the requirement's contained relationships and their count. Each conversion
 * creates one visitedReqs list and passes that same list to every accumulation call, so whatever
 * those calls record is shared across all contained relationships of that requirement. Only the
 * entity path sets OwnerEntityId.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(Requirement), EntityRevisionType = typeof(RequirementRevision), ViewDataType = typeof(RealizeRequirementViewData))]
    public class RealizeRequirementViewDataService : EntityAndRevisionViewDataServiceBase<RealizeRequirementViewData, Requirement, RequirementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RealizeRequirementViewData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            List<long> visitedReqs = new List<long>();

            if (sourceEntity != null)
            {
                // Sums one accumulated value per contained relationship's target: two
                // relationships giving 3 and 5 yield 8, and none yields 0.
                resultViewData.AccumulatedPlannedWorkload = sourceEntity.ChildContainsReqRships.Sum(containedRshp => CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkload(session, null, containedRshp.TargetRequirement, visitedReqs));
                // Counts direct contained relationships only, not requirements reached further
                // down.
                resultViewData.ContainedReqsCount = sourceEntity.ChildContainsReqRships.Count;

                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.RequirementName = sourceEntity.Instance.Name;
                resultViewData.Workload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;
                // Stereotype and state fields are filled only when present; otherwise they keep
                // their defaults.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // The owner is the Package when set, else ParentAsPattern; with neither,
                // OwnerEntityId stays unset.
                if (sourceEntity.Package != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                else if (sourceEntity.ParentAsPattern != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
            else
            {
                // For an item not yet created, only the owner comes from the parent.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Follows the entity path but uses the revision variant of the accumulation and sets no
        /// owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RealizeRequirementViewData resultViewData, object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            List<long> visitedReqs = new List<long>();
            // Same summing as in CopyFromEntity, with the revision accumulation method.
            resultViewData.AccumulatedPlannedWorkload = sourceEntity.ChildContainsReqRships.Sum(containedRshp => CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkloadRevision(session, null, containedRshp.TargetRequirement, visitedReqs));
            resultViewData.ContainedReqsCount = sourceEntity.ChildContainsReqRships.Count;

            if (sourceEntity != null)
            {
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.RequirementName = sourceEntity.Instance.Name;
                resultViewData.Workload = sourceEntity.PlannedWorkload;
                resultViewData.IsFixed = sourceEntity.IsFixed;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
            }
        }
    }
}
