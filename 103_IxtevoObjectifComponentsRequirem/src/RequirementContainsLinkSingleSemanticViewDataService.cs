/*
 * Converts contains relationships between requirements among the stored ContainsReqRship, its
 * ContainsReqRshipRevision and the RequirementContainsLinkSingleSemanticViewData behind a diagram
 * link, as overrides of EntityAndRevisionViewDataServiceBase. The read methods fill the link name,
 * source and target requirement ids and names, and stereotype id and name. They add the owner id
 * only when reading a live entity, not a revision. The write method defaults an empty name and the
 * global stereotype, looks every referenced entity up again by id and hands the result to the
 * session's SaveOrUpdate. CreateEntity builds a fresh link under its parent, unwrapping wrapped
 * parents by recursion.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// The contains relationship between two requirements that a contains link on a requirements
    /// diagram shows, as its ContainsReqRship.
    /// </summary>
    public class RequirementContainsLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<RequirementContainsLinkSingleSemanticViewData, ContainsReqRship, ContainsReqRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementContainsLinkSingleSemanticViewData resultViewData, object parentEntity, ContainsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A new link with no source entity defaults to the global "ContainsReqRship"
            // stereotype, so the type label is filled in before the user saves.
            if (sourceEntity == null)
            {
                // The stereotype name must stay the same as the fallback in CopyToEntity, so an
                // unsaved link displays the stereotype it will be stored with.
                resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContainsReqRship"));
            }
            // Every reference is copied only when it is not null, and the view-data fields of
            // absent ones keep their previous values. A link with a source but no target, for
            // instance, sets only SourceRequirementId and SourceRequirementName.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirementId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.TargetRequirement);
                    resultViewData.TargetRequirementName = sourceEntity.TargetRequirement.Instance.Name;
                }
                if (sourceEntity.SourceRequirement != null)
                {
                    resultViewData.SourceRequirementId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.SourceRequirement);
                    resultViewData.SourceRequirementName = sourceEntity.SourceRequirement.Instance.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner id is taken from the entity's Parent, not from parentEntity. An
                // existing link without a Parent therefore leaves OwnerEntityId unset, whatever
                // parent was passed.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (parentEntity != null)
            {
                // parentEntity supplies the owner only when there is no entity yet, so a new link
                // still records the element it is created under.
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
        /// <summary>
        /// This mirrors CopyFromEntity for a revision, but sets neither a default stereotype nor an
        /// OwnerEntityId. A null revision changes nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementContainsLinkSingleSemanticViewData resultViewData, object parentEntity, ContainsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirementId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.TargetRequirement);
                    resultViewData.TargetRequirementName = sourceEntity.TargetRequirement.Instance.Name;
                }
                if (sourceEntity.SourceRequirement != null)
                {
                    resultViewData.SourceRequirementId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.SourceRequirement);
                    resultViewData.SourceRequirementName = sourceEntity.SourceRequirement.Instance.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ContainsReqRship targetEntity, RequirementContainsLinkSingleSemanticViewData sourceViewData)
        {
            // A query-only view data returns at once, so the entity is neither changed nor saved.
            if (sourceViewData.IsQueryOnly) return;
            // Both fallbacks change the passed view data as well as the entity. After a save with
            // no name or stereotype, the caller sees "" and the default stereotype id in its own
            // object.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContainsReqRship"));
            }
            targetEntity.Instance.Name = sourceViewData.Name;
            // Source, target and stereotype are looked up again from their ids on every save and
            // replace the current references, whatever they were before.
            targetEntity.SourceRequirement = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirementId);
            targetEntity.TargetRequirement = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Requirement>(session, sourceViewData.TargetRequirementId);
            targetEntity.Instance.StereoType = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // The save follows all assignments, so the name, both ends and the stereotype reach
            // the session in one call.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a link for its parent. A Requirement parent becomes Parent, and any
        /// other IElement becomes the instance parent.
        /// </summary>
        protected override ContainsReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            ContainsReqRship result = null;
            // Requirement is tested before IElement, so a parent that is both becomes Parent
            // rather than Instance.Parent.
            if (parentEntity is Requirement)
            {
                Requirement parent = (Requirement)parentEntity;
                result = new ContainsReqRship(session);
                result.Parent = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new ContainsReqRship(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped via GetInstance and passed back into this method, so a
                // wrapped Requirement still lands in Parent. A parent that is neither kind nor a
                // wrapper gives null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
