/*
 * Builds and saves the dialog view data for a ContainsReqRship, which links a SourceRequirement
 * and a TargetRequirement. Reading goes one level down: the nested source requirement view data is
 * queried with the depth reduced by one, and grandchild counts are looked up only at depth 1 and
 * passed along. Writing first resolves the nested source requirement (cleared, inserted when
 * transient, or re-pointed and updated), then saves the relationship. Creation from view data
 * makes the source requirement the parent and takes the target from OwnerEntityId, then sets the
 * global stereotype and an empty name.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    public class RequirementDialogContainedInViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogContainedInViewData, ContainsReqRship, ContainsReqRshipRevision> {

        protected override void CopyFromEntity(RiaSession session, RequirementDialogContainedInViewData resultViewData, object parentEntity, ContainsReqRship sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) {
            // Clamped so the depth never goes negative: depth 3 gives 2, while depth 1 and depth 0
            // both give 0.
            int childDepth = System.Math.Max(0, depth - 1);
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only when the nested requirement will be queried at depth 0;
                // at any other depth null is passed on.
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.SourceRequirement != null) {
                    resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.SourceRequirement, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.TargetRequirement != null) {
                    // OwnerEntityId comes from the TargetRequirement; if there is none, it stays
                    // unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.TargetRequirement);
                    return;
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no relationship yet, empty source requirement view data is initialised from
                // the parent, even when parentEntity is null.
                resultViewData.SourceRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, parentEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Revision reads set only SourceRequirement: no OwnerEntityId and no empty initialisation
        /// when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogContainedInViewData resultViewData, object parentEntity, ContainsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int childDepth = System.Math.Max(0, depth - 1);
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.SourceRequirement != null) {
                    resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.SourceRequirement, childDepth, filter, grandChildCounts);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ContainsReqRship targetEntity, RequirementDialogContainedInViewData sourceViewData) {
            // A null nested view data removes the link to the source requirement.
            if (sourceViewData.SourceRequirement == null) {
                targetEntity.SourceRequirement = null;
            }
            else if (sourceViewData.SourceRequirement.IsTransient) {
                // A transient requirement is inserted first to obtain its id, then loaded, so the
                // relationship references the stored entity.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SourceRequirement);
                targetEntity.SourceRequirement = EntityService.QueryEntity<Requirement>(session, entityId);
            }
            else {
                // The reference is replaced only when missing or pointing at a different id; the
                // nested view data is updated in both cases.
                if ((targetEntity.SourceRequirement == null) || (sourceViewData.SourceRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.SourceRequirement))) {
                    targetEntity.SourceRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SourceRequirement);
            }
            // Saved last, after SourceRequirement has been resolved.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ContainsReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogContainedInViewData sourceViewData) {
            var entity = default(ContainsReqRship);
            // Taken only when the owner id names the Requirement type; SourceRequirement must then
            // be non-null, since its EntityId is read without a check.
            if ((sourceViewData.OwnerEntityId != null) && (sourceViewData.OwnerEntityId.EntityTypeId == typeof(Requirement).FullName)) {
                // Passing a Requirement hits the Requirement branch below, so the source
                // requirement becomes Parent.
                entity = CreateEntity(session, EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId));
                entity.TargetRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.OwnerEntityId);
            }
            else {
                // Without a Requirement owner, placement falls back to the parent entity's type.
                entity = CreateEntity(session, parentEntity);
            }
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ContainsReqRship));
            entity.Name = string.Empty;
            return entity;
        }

        /// <summary>
        /// Requirement is tested before IElement, so a Requirement sets Parent rather than
        /// Instance.Parent; wrappers are unwrapped and retried, an unmatched parent yields null,
        /// and a null parent throws at GetType.
        /// </summary>
        protected override ContainsReqRship CreateEntity(RiaSession session, object parentEntity) {
            var entity = default(ContainsReqRship);
            if (parentEntity is Requirement) {
                var requirementParent = (Requirement)parentEntity;
                entity = new ContainsReqRship(session);
                entity.Parent = requirementParent;
            }
            else if (parentEntity is IElement) {
                var elementParent = (IElement)parentEntity;
                entity = new ContainsReqRship(session);
                entity.Instance.Parent = elementParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
