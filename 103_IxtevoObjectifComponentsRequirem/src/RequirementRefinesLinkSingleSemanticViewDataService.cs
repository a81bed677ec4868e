/*
 * Maps "refines" relationships between an element and a requirement to and from single-link view
 * data, for both live entities and stored revisions. Reading exposes the ids and names of the
 * source element, target requirement and stereotype. Writing re-resolves the source and target
 * from their ids and saves the link. A new link is attached under a parent element and given the
 * global "RefinesReqRship" stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementRefinesLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<RequirementRefinesLinkSingleSemanticViewData, RequirementEntityWrappers.RefinesReqRship, RequirementEntityWrapperRevisions.RefinesReqRshipRevision>
    {
        /// <summary>
        /// With no source entity, the view data describes a new link. It only gets the default
        /// stereotype id and, when a parent is given, an owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementRefinesLinkSingleSemanticViewData resultViewData, object parentEntity, RequirementEntityWrappers.RefinesReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This default stereotype id is what a dialog for a new link starts with, matching the
            // stereotype CreateEntity later assigns.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("RefinesReqRship"));
            }

            if (sourceEntity != null)
            {
                // Each related entity is copied only when present, so missing ends leave their id
                // and name fields at whatever the view data already holds.
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.SourceElement != null)
                {
                    resultViewData.SourceElementId = session.GetEntityId(sourceEntity.SourceElement);
                    resultViewData.SourceElementName = sourceEntity.SourceElement.Name;
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirementId = session.GetEntityId(sourceEntity.TargetRequirement);
                    resultViewData.TargetRequirementName = sourceEntity.TargetRequirement.Instance.Name;
                }

                // An existing link's owner is its parent element, whatever parentEntity was passed
                // in.
                if (sourceEntity.ParentElement != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentElement);
                }
            }
            else if (parentEntity != null)
            {
                // For a new link, the owner is the parent exactly as passed.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Writes the name, source and target into the link and saves it. The stereotype is not
        /// touched here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementEntityWrappers.RefinesReqRship targetEntity, RequirementRefinesLinkSingleSemanticViewData sourceViewData)
        {
            // Query-only view data leaves the entity unchanged and nothing is saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A null name is replaced by an empty string on the incoming view data as well, so the
            // caller's object also ends up with "".
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // Both ends are looked up again from their ids on every write, so stale entity
            // references in the view data play no part.
            targetEntity.SourceElement = session.QueryEntity<IElement>(sourceViewData.SourceElementId);
            targetEntity.TargetRequirement = session.QueryEntity<RequirementEntityWrappers.Requirement>(sourceViewData.TargetRequirementId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the link under its parent, then gives it the global "RefinesReqRship" stereotype.
        /// </summary>
        protected override RequirementEntityWrappers.RefinesReqRship CreateEntity(RiaSession session, object parentEntity, RequirementRefinesLinkSingleSemanticViewData sourceViewData)
        {
            RequirementEntityWrappers.RefinesReqRship requirementRefinesLink = CreateEntity(session, parentEntity);

            requirementRefinesLink.StereoType = session.GetGlobalStereoTypeByName("RefinesReqRship");
            return requirementRefinesLink;
        }

        /// <summary>
        /// Attaches a new link to parentEntity and returns it. It returns null when the parent is
        /// neither an element nor a wrapper.
        /// </summary>
        protected override RequirementEntityWrappers.RefinesReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementEntityWrappers.RefinesReqRship result = null;

            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new RequirementEntityWrappers.RefinesReqRship(session);
                result.ParentElement = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and retried, so the link ends up parented to the
                // underlying element.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Does the same as the entity read for an existing link, but sets no owner id and no
        /// default stereotype. A null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementRefinesLinkSingleSemanticViewData resultViewData, object parentEntity, RequirementEntityWrapperRevisions.RefinesReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.SourceElement != null)
                {
                    resultViewData.SourceElementId = session.GetEntityId(sourceEntity.SourceElement);
                    resultViewData.SourceElementName = sourceEntity.SourceElement.Name;
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirementId = session.GetEntityId(sourceEntity.TargetRequirement);
                    resultViewData.TargetRequirementName = sourceEntity.TargetRequirement.Instance.Name;
                }
            }
        }
    }
}
