/*
 * Converts a satisfies-requirement relationship, and its revisions, to and from the view data for
 * a block diagram link. CopyFromEntity fills in the name and the ids of the element, requirement,
 * stereotype and owner. When there is no entity, it sets only the default stereotype id and, if
 * there is a parent, the owner id. CopyToEntity writes the name, element and requirement back and
 * saves, unless the view data is query-only. New relationships come from the CreateEntity
 * overloads, which attach them to an element parent and then give them an empty name and the
 * stereotype looked up by name.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Binds the base service to this view data type, the relationship entity and the relationship
    /// revision type.
    /// </summary>
    public class BlockDiagramSatisfiesReqLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase
        <BlockDiagramSatisfiesReqLinkSemanticViewData, SatisfiesReqRship, SatisfiesReqRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            BlockDiagramSatisfiesReqLinkSemanticViewData resultViewData,
            object parentEntity, SatisfiesReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no entity to read, the view data still gets its stereotype id. That id comes
            // from the session's global stereotype named "SatisfiesReqRship", so a link that has
            // not been created yet already carries its type.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session,
                    SessionExtension.GetGlobalStereoTypeByName(session, "SatisfiesReqRship"));
            }
            // Each reference is copied only when it is set. A null element, stereotype,
            // requirement or parent leaves the matching view data field as it was.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session,
            SatisfiesReqRship targetEntity, BlockDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {

            // Query-only view data returns before any field is assigned or anything is saved, so
            // the entity stays unchanged.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // Element and requirement are both replaced by looking up the ids held in the view
            // data, and the relationship's own parent element is left as it is.
            targetEntity.Element = EntityService.QueryEntity<IElement>(session,sourceViewData.ElementId);

            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
            // Saving comes after all three assignments, so the session persists name, element and
            // requirement together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Delegates creation to the parent-only overload, then sets the defaults a new link needs:
        /// an empty name and the global stereotype, looked up by the same name that CopyFromEntity
        /// uses.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity, BlockDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            result.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "SatisfiesReqRship");
            return result;
        }

        /// <summary>
        /// Returns a new relationship owned by an element parent, or null when the parent is
        /// neither an element nor a wrapper.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            SatisfiesReqRship newReq = null;
            if (parentEntity is IElement)
            {
                var parentElement = parentEntity as IElement;
                newReq = new SatisfiesReqRship(session);
                newReq.ParentElement = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper parent is unwrapped through GetInstance and passed through this method
                // again. A wrapper around an element therefore ends in the element branch above.
                newReq = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newReq;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but sets no default stereotype and no owner id, so
        /// a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockDiagramSatisfiesReqLinkSemanticViewData resultViewData,
            object parentEntity, SatisfiesReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
            }
        }
    }
}
