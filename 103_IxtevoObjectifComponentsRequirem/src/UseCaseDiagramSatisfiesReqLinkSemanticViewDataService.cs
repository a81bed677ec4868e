/*
 * Maps a satisfies-requirement relationship (SatisfiesReqRship) to and from its view data, and
 * also reads its revisions. CopyFromEntity fills the name and the IDs of the element, requirement,
 * stereotype and owner from an entity, or, when there is no entity, only the default stereotype
 * and the owner. CopyFromEntityRevision fills the same fields except the owner. CopyToEntity
 * writes the name, element and requirement back and saves the entity. The two CreateEntity
 * overloads build a new entity under an IElement parent; the three-argument one then clears the
 * name and sets the default stereotype.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Diese Klasse ist der ViewDataService für UseCaseDiagramSatisfiesReqLinkSemanticViewData. 
    /// Er enthält alle kompilierbaren ViewData-spezifischen Mapping-Logiken.
    /// </summary>
    public class UseCaseDiagramSatisfiesReqLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramSatisfiesReqLinkSemanticViewData, SatisfiesReqRship, SatisfiesReqRshipRevision>
    {
        /// <summary>
        /// Diese Methode überträgt die spezifischen Informationen eines SatisfiesReqRship-Entity
        /// auf ein UseCaseDiagramSatisfiesReqLinkSemanticViewData-ViewData.
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="resultViewData">ViewData-Destination</param>
        /// <param name="parentEntity">ParentEntity</param>
        /// <param name="sourceEntity">SatisfiesReqRship</param>
        /// <param name="entityType">Entity type</param>
        /// <param name="depth">Depth</param>
        /// <param name="filter">Filter</param>
        protected override void CopyFromEntity(RiaSession session, UseCaseDiagramSatisfiesReqLinkSemanticViewData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no entity the view data describes a record not yet stored, so it gets the ID of
            // the global stereotype named "SatisfiesReqRship", the same stereotype the
            // three-argument CreateEntity assigns.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("SatisfiesReqRship"));
            }


            // Each reference is copied only when present, so a missing element, stereotype,
            // requirement or parent leaves the matching view-data field as it was.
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


                // The owner is the entity's parent element, which the two-argument CreateEntity
                // sets when the entity is built.
                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null)
            {
                // For a record not yet stored, the owner is the parent that was passed in,
                // resolved to its entity ID.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Diese Methode überträgt die spezifischen Informationen eines UseCaseDiagramSatisfiesReqLinkSemanticViewData-ViewData
        /// auf ein SatisfiesReqRship-Entity.
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="targetEntity">SatisfiesReqRship</param>
        /// <param name="sourceViewData">ViewData-Source</param>
        protected override void CopyToEntity(RiaSession session, SatisfiesReqRship targetEntity, UseCaseDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {
            // A view data flagged as query-only changes nothing: the entity is neither written nor
            // saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            targetEntity.Instance.Name = sourceViewData.Name;
            // The element and requirement are looked up from the view data's IDs on every call and
            // replace the current references; the stereotype and owner are not written back.
            targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
            // Saving comes last so the entity is stored with its name, element and requirement
            // already set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the entity through the two-argument overload, then clears its name and gives it
        /// the global "SatisfiesReqRship" stereotype; the view data passed in is not read.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity, UseCaseDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            result.Name = string.Empty;
            result.StereoType = session.GetGlobalStereoTypeByName("SatisfiesReqRship");

            return result;
        }


        /// <summary>
        /// Returns a new relationship whose ParentElement is the given IElement; a domain wrapper
        /// is unwrapped with GetInstance and the call repeats on the inner object. parentEntity
        /// must not be null, because the second test calls GetType on it, and any other parent type
        /// yields null.
        /// </summary>
        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            SatisfiesReqRship newEntity = null;
            if (parentEntity is IElement)
            {
                IElement newEntityParent = (IElement)parentEntity;
                newEntity = new SatisfiesReqRship(session);
                newEntity.ParentElement = newEntityParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Reads a revision the same way CopyFromEntity reads an entity, but sets no owner ID; a
        /// null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramSatisfiesReqLinkSemanticViewData resultViewData, object parentEntity, SatisfiesReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
