/*
 * Maps satisfies-requirement relationships, and revisions of them, to and from view data. The view
 * data holds the client element id and the requirement's name, id and stereotype. CopyFromEntity
 * and CopyFromEntityRevision read the same fields, from the live entity and from a revision, but
 * only the live one sets the owner id. CopyToEntity writes edits back: it relinks the client
 * element and sets the stereotype on the linked requirement. It then clears, relinks or renames
 * the requirement depending on how the incoming id compares with the current one. CreateEntity
 * builds a new relationship under an element parent.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class SatisfiedRequirementViewDataService
        : EntityAndRevisionViewDataServiceBase<SatisfiedRequirementViewData, SatisfiesReqRship, SatisfiesReqRshipRevision> {

        protected override void CopyFromEntity(RiaSession session, SatisfiedRequirementViewData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if ((sourceEntity != null) && (sourceEntity.Instance.ServerElement != null) && (sourceEntity.Instance.ServerElement.StereoType != null)) {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Requirement.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null) {
               
                // Each reference is optional; a missing one leaves its view data fields unset
                // rather than failing.
                if (sourceEntity.Instance.ClientElement != null) {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                } 

                if (sourceEntity.Instance.ServerElement != null) {
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;
                    resultViewData.RequirementtId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    if (sourceEntity.Instance.ServerElement.StereoType != null) {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
                // The owner is the relationship's parent element, not the client or the
                // requirement.
                if (sourceEntity.ParentElement != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, SatisfiesReqRship targetEntity, SatisfiedRequirementViewData sourceViewData) {

            // The client element is overwritten from the view data id on every save, even when it
            // did not change.
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);


            // This runs before the requirement link is resolved below, so the stereotype is
            // applied to whichever requirement is linked at this point.
            if (targetEntity.Instance != null && targetEntity.Instance.ServerElement != null)
            {
                targetEntity.Instance.ServerElement.StereoType = EntityService.QueryEntity<IStereoType>(session,
                    sourceViewData.RequirementStereoTypeId);
            }


            // Null when no requirement is linked yet, so a first link always counts as a change in
            // the comparison below.
            var oldRequirementtId = targetEntity.Instance.ServerElement == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ServerElement);
            // A null id in the view data unlinks the requirement without deleting it.
            if (sourceViewData.RequirementtId == null) {
                targetEntity.Instance.ServerElement = null;
            }
            else if (!sourceViewData.RequirementtId.EqualsIgnoreVersion(oldRequirementtId)) {
                targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.RequirementtId);
            }
            else if (oldRequirementtId == sourceViewData.RequirementtId) {
                targetEntity.Instance.ServerElement.Name = sourceViewData.RequirementName;
                session.SaveOrUpdate(targetEntity.Instance.ServerElement);
            }
            else {
                // Same entity but the ids differ under ==; for example, the view data has X at
                // version 2 while the link holds X at version 3. This is reported as a version
                // conflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Every branch that does not throw ends by saving the relationship.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An element parent gets a new relationship attached to it. A wrapper parent is unwrapped
        /// and handled recursively, so nested wrappers unwrap until an element is reached. Any
        /// other parent yields null.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity) {
            SatisfiesReqRship instance = null;
            if (parentEntity is IElement) {
                var parentInstance = (IElement)parentEntity;
                instance = new SatisfiesReqRship(session);
                instance.ParentElement = parentInstance;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                instance = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return instance;
        }

        /// <summary>
        /// Reads the same fields as CopyFromEntity, but from a revision, and sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SatisfiedRequirementViewData resultViewData, object parentEntity, SatisfiesReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if ((sourceEntity != null) && (sourceEntity.Instance.ServerElement != null) && (sourceEntity.Instance.ServerElement.StereoType != null)) {
                resultViewData.RequirementStereoTypeHierarchy = sourceEntity.Requirement.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null) {
                if (sourceEntity.Instance.ClientElement != null) {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                if (sourceEntity.Instance.ServerElement != null) {
                    resultViewData.RequirementName = sourceEntity.Instance.ServerElement.Name;
                    resultViewData.RequirementtId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    if (sourceEntity.Instance.ServerElement.StereoType != null) {
                        resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
            }
        }
    }

}
