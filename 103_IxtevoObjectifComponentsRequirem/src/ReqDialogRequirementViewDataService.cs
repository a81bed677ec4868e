/*
 * Fills a ReqDialogRequirementViewData from a live Requirement or from a RequirementRevision, and
 * creates new Requirements under a parent object. Both copy methods set the stereotype hierarchy,
 * a planned workload summed over the targets of ChildContainsReqRships, the count of those
 * relationships, and the identifier, name and state fields taken from the requirement and its
 * Instance. Only the live-entity path sets OwnerEntityId: from Package, else from ParentAsPattern,
 * or from the parent entity when there is no source entity. CopyToEntity writes no view data
 * fields back and only saves the entity. CreateEntity picks where to attach the new requirement by
 * the parent's runtime type.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using System.Linq;

    public class ReqDialogRequirementViewDataService : EntityAndRevisionViewDataServiceBase<ReqDialogRequirementViewData, Requirement, RequirementRevision> {

        /// <summary>
        /// Every block below checks sourceEntity separately, so a null source skips all field
        /// copying and can only set OwnerEntityId from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReqDialogRequirementViewData resultViewData, object parentEntity, Requirement sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null) {
                // One list is shared by every call in the Sum below, so each later child's
                // calculation receives the ids gathered while handling the earlier children.
                var visitedReqs = new List<long>();
                resultViewData.AccumulatedPlannedWorkload = sourceEntity.ChildContainsReqRships.Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(containedRshp.TargetRequirement, visitedReqs));
                // Counts only the direct contains relationships: two child relationships give 2,
                // whatever lies below their targets.
                resultViewData.ContainedReqsCount = sourceEntity.ChildContainsReqRships.Count;
            }
            if (sourceEntity != null) {
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsFixed = sourceEntity.IsFixed;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null) {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // Package wins over ParentAsPattern, and each branch returns at once; if neither
                // is set, OwnerEntityId stays unset and parentEntity is not consulted.
                if (sourceEntity.Package != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }
                if ((sourceEntity.ParentAsPattern != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;
                }
            }
            else if (parentEntity != null) {
                // Reached only when there is no source entity, so new view data still records
                // which object will own it.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Unlike the live version, this guards StereoType against null and never sets
        /// OwnerEntityId, so a revision's view data carries no owner.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReqDialogRequirementViewData resultViewData, object parentEntity, RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                if ((sourceEntity.StereoType != null)) {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null) {
                var visitedReqs = new List<long>();
                // Uses the revision form of the workload calculation on each relationship's
                // TargetRequirement, with the same shared list of visited ids.
                resultViewData.AccumulatedPlannedWorkload = sourceEntity.ChildContainsReqRships.Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkloadRevision(containedRshp.TargetRequirement, visitedReqs));
                resultViewData.ContainedReqsCount = sourceEntity.ChildContainsReqRships.Count;
            }
            if (sourceEntity != null) {
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsFixed = sourceEntity.IsFixed;
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null) {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, ReqDialogRequirementViewData sourceViewData) {
            // The view data's edited fields are not applied here; the target is saved as it
            // stands.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Checks run in order IPackage, Pattern, IElement, so a parent matching several takes the
        /// first branch; an unmatched parent returns null, and a null parent fails every is test
        /// and then throws a NullReferenceException at GetType.
        /// </summary>
        protected override Requirement CreateEntity(RiaSession session, object parentEntity) {
            var entity = default(Requirement);
            if (parentEntity is IPackage) {
                var packageParent = (IPackage)parentEntity;
                entity = new Requirement(session);
                entity.Package = packageParent;
            }
            else if (parentEntity is Pattern) {
                var patternParent = (Pattern)parentEntity;
                entity = new Requirement(session);
                entity.ParentAsPattern = patternParent;
            }
            else if (parentEntity is IElement) {
                var parent = (IElement)parentEntity;
                entity = new Requirement(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped through GetInstance and the method recurses, so a wrapper
                // around a package ends in the IPackage branch.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
