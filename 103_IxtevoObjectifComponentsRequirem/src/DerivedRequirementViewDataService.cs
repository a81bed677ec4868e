/*
 * Builds DerivedRequirementViewData rows from the relationships between a use case and the
 * requirements derived from it, working from either a current relationship or a revision of one.
 * The two copy methods read the linked requirement and fill in its id, identifier, fixed flag,
 * planned workload, name and stereotype. They also fill in a workload summed over the requirements
 * it contains. LoadExtendingEntities is the entry point for use case dialogs: it yields each
 * relationship paired with DerivedRequirementViewData so the caller knows which view data to build
 * for it. The visited-requirements list is created fresh on each copy call and is not shared
 * between calls.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;

    public class DerivedRequirementViewDataService : EntityAndRevisionViewDataServiceBase<DerivedRequirementViewData, UseCaseDerivedReqRshp, UseCaseDerivedReqRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, DerivedRequirementViewData resultViewData, object parentEntity, UseCaseDerivedReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is filled only when the requirement has a stereotype;
            // otherwise the property keeps whatever value the view data already held.
            if (sourceEntity != null && sourceEntity.Requirement != null && sourceEntity.Requirement.Instance.StereoType != null)
            {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Requirement.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null && sourceEntity.Requirement != null)
            {
                // One list is passed to every CalculateAccumulatedPlannedWorkload call in the Sum
                // below, so whatever the service records in it carries over from one contained
                // relationship to the next within this copy.
                var visitedReqs = new List<long>();
                // A requirement with no contained relationships sums to 0, and its contained count
                // below is 0 as well.
                resultViewData.RequirementAccumulatedPlannedWorkload = sourceEntity.Requirement.ChildContainsReqRships
                    .Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(containedRshp.TargetRequirement, visitedReqs));
                // This counts only the direct contained relationships, not the requirements
                // reached further down through them.
                resultViewData.RequirementContainedReqsCount = sourceEntity.Requirement.ChildContainsReqRships.Count;
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                    resultViewData.RequirementIdentifier = sourceEntity.Requirement.Identifier;
                    resultViewData.RequirementIsFixed = sourceEntity.Requirement.IsFixed;
                    resultViewData.RequirementPlannedWorkload = sourceEntity.Requirement.PlannedWorkload;
                    resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name;
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                }
                // When a relationship exists but has no parent requirement, OwnerEntityId is left
                // unset; parentEntity is used only in the branch below.
                if (sourceEntity.ParentRequirement != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
            }
            else if (parentEntity != null)
            {
                // This fallback applies only when there is no source relationship at all. The
                // owner is then the entity this row is loaded under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// The parent view data type is matched by its full name string, and the extension point by
        /// name. The two checks are separate ifs, so an object that implements both IUseCase and
        /// IUseCaseRevision yields both sets. Results come from an iterator, so nothing is loaded
        /// until the sequence is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCase)
            {
                foreach (var additionalData in GetItems(session, ((IUseCase)parentEntity).GetUseCaseDerivedReqRshp(session), "UseCaseDerivedReqRshp", filter))
                {
                    yield return new KeyValuePair<object, Type>(additionalData, typeof(DerivedRequirementViewData));
                }
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCaseRevision)
            {
                foreach (var additionalData in GetItems(session, ((IUseCaseRevision)parentEntity).GetUseCaseDerivedReqRshp(session), "UseCaseDerivedReqRshp", filter))
                {
                    yield return new KeyValuePair<object, Type>(additionalData, typeof(DerivedRequirementViewData));
                }
            }
        }

        /// <summary>
        /// This mirrors CopyFromEntity but computes the accumulated workload through the revision
        /// variant of the service. It never sets OwnerEntityId, even when parentEntity is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DerivedRequirementViewData resultViewData, object parentEntity, UseCaseDerivedReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Requirement != null && sourceEntity.Requirement.Instance.StereoType != null)
            {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Requirement.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null && sourceEntity.Requirement != null)
            {
                var visitedReqs = new List<long>();
                resultViewData.RequirementAccumulatedPlannedWorkload = sourceEntity.Requirement.ChildContainsReqRships
                    .Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkloadRevision(containedRshp.TargetRequirement, visitedReqs));
                resultViewData.RequirementContainedReqsCount = sourceEntity.Requirement.ChildContainsReqRships.Count;
            }

            // The basic requirement fields are copied whenever the revision has a requirement;
            // there is no separate owner handling here.
            if (sourceEntity != null && sourceEntity.Requirement != null)
            {
                resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                resultViewData.RequirementIdentifier = sourceEntity.Requirement.Identifier;
                resultViewData.RequirementIsFixed = sourceEntity.Requirement.IsFixed;
                resultViewData.RequirementPlannedWorkload = sourceEntity.Requirement.PlannedWorkload;
                resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name;
                if (sourceEntity.Requirement.Instance.StereoType != null)
                {
                    resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                    resultViewData.RequirementStereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                }
            }
        }
    }
}
