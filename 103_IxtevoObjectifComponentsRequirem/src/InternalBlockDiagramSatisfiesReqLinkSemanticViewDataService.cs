/*
 * Maps a SatisfiesReqRship entity, or its revision, to and from the semantic view data that a
 * satisfies-requirement link carries, and creates new relationship entities under an owning
 * element. Reading copies the name, element, requirement, stereotype and owner ids from the
 * entity, and with no entity it presets only the stereotype id and the owner id. Writing copies
 * the name, element and requirement back and saves the entity, unless the view data is query-only.
 * Creation first unwraps a wrapper parent to its underlying instance, then attaches the new
 * relationship to that element.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    using System;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class InternalBlockDiagramSatisfiesReqLinkSemanticViewDataService :
        EntityAndRevisionViewDataServiceBase<InternalBlockDiagramSatisfiesReqLinkSemanticViewData, SatisfiesReqRship,
            SatisfiesReqRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            InternalBlockDiagramSatisfiesReqLinkSemanticViewData resultViewData,
            object parentEntity,
            SatisfiesReqRship sourceEntity,
            Type entityType,
            int depth,
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // With no entity the view data acts as a blank template: only the id of the global
            // "SatisfiesReqRship" stereotype is preset, and the owner is taken from the parent in
            // the else branch below.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId =
                    session.GetEntityId(session.GetGlobalStereoTypeByName("SatisfiesReqRship"));
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                // Each reference is copied only when it is set, so an unset element, stereotype,
                // requirement or parent leaves the matching view data property at its existing
                // value.
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = session.GetEntityId(sourceEntity.Element);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
                }

                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, SatisfiesReqRship targetEntity,
            InternalBlockDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {
            // Query-only view data is never written back, so the entity is neither changed nor
            // saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A null name is normalised to an empty string on the incoming view data itself, so
            // the caller's object is changed as well as the entity.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            targetEntity.Instance.Name = sourceViewData.Name;

            // Element and requirement are always overwritten with whatever QueryEntity returns for
            // the ids in the view data, even when those ids were never filled in.
            targetEntity.Element = session.QueryEntity<IElement>(sourceViewData.ElementId);
            targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.RequirementId);


            session.SaveOrUpdate(targetEntity);
        }

        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity,
            InternalBlockDiagramSatisfiesReqLinkSemanticViewData sourceViewData)
        {
            // Creation is delegated to the parent-based overload, and the new relationship then
            // gets the same global stereotype that the template case presets.
            var result = this.CreateEntity(session, parentEntity);
            result.StereoType = session.GetGlobalStereoTypeByName("SatisfiesReqRship");
            return result;
        }

        protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            SatisfiesReqRship result = null;
            // An element parent becomes ParentElement directly. A wrapper parent recurses once
            // with its unwrapped instance, so a wrapper around an element ends up in the first
            // branch. Any other parent leaves result null.
            if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                result = new SatisfiesReqRship(session);
                result.ParentElement = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        protected override void CopyFromEntityRevision(RiaSession session,
            InternalBlockDiagramSatisfiesReqLinkSemanticViewData resultViewData,
            object parentEntity,
            SatisfiesReqRshipRevision sourceEntity,
            int depth,
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Mirrors CopyFromEntity without the template branch and without setting
            // OwnerEntityId, so a null revision leaves the view data untouched.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = session.GetEntityId(sourceEntity.Element);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
                }
            }
        }
    }
}
