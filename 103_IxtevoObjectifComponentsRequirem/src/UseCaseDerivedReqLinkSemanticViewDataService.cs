/*
 * Maps a use-case-derived-requirement relationship to its semantic view data and back, and creates
 * new relationships under a requirement or another element. Reading a live relationship or a
 * revision copies its name, stereotype, requirement and server element ids. A relationship not yet
 * created gets the global "UseCaseDerivedReqRshp" stereotype id and takes its owner from the
 * parent. Creating from view data attaches that same global stereotype, so a new link keeps the
 * stereotype its empty view data already showed. Writing copies the name and both ends and saves,
 * unless the view data is marked query-only.
 */
using System;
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
    /// The semantic part of a use-case-derived-requirement link: the relationship's name and
    /// stereotype, the derived requirement and the use case it is derived from.
    /// </summary>
    public class UseCaseDerivedReqLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseDerivedReqLinkSemanticViewData, UseCaseDerivedReqRshp, UseCaseDerivedReqRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseDerivedReqLinkSemanticViewData resultViewData, object parentEntity, UseCaseDerivedReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Empty view data for a link being created gets the default stereotype id up front,
            // matching the stereotype CreateEntity attaches later.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("UseCaseDerivedReqRshp"));
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                // When the relationship has no stereotype, StereoTypeId and StereoTypeName stay
                // unset.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                }

                // The owner id comes from the instance's Parent and is read only when Parent is
                // set.
                if (sourceEntity.Instance.Parent != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Instance.Parent);
                }
            }
            else if (parentEntity != null)
            {
                // Not yet created: the owner id comes from the parent passed in, alongside the
                // default stereotype set above.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, UseCaseDerivedReqRshp targetEntity, UseCaseDerivedReqLinkSemanticViewData sourceViewData)
        {
            // Query-only view data leaves the entity unchanged and unsaved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A null name is stored as an empty string.
            targetEntity.Instance.Name = sourceViewData.Name ?? "";
            // Both ends are looked up by id on every save, so each write replaces the requirement
            // and the server element with whatever the incoming ids name.
            targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.RequirementId);
            targetEntity.Instance.ServerElement = session.QueryEntity<IElement>(sourceViewData.ServerElementId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseDerivedReqRshp CreateEntity(RiaSession session, object parentEntity, UseCaseDerivedReqLinkSemanticViewData sourceViewData)
        {
            // The parent-based overload below handles the parent; only the stereotype is added
            // here, looked up by name as a global stereotype.
            UseCaseDerivedReqRshp result = CreateEntity(session, parentEntity);
            result.Instance.StereoType = session.GetGlobalStereoTypeByName("UseCaseDerivedReqRshp");
            return result;
        }

        protected override UseCaseDerivedReqRshp CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseDerivedReqRshp result = null;
            // A Requirement parent is tested before IElement, so it sets ParentRequirement rather
            // than Instance.Parent. A domain wrapper is unwrapped and retried, and any other
            // parent yields null.
            if (parentEntity is Requirement parentRequirement)
            {
                result = new UseCaseDerivedReqRshp(session);
                result.ParentRequirement = parentRequirement;
            }
            else if (parentEntity is IElement parentElement)
            {
                result = new UseCaseDerivedReqRshp(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Same copies as the live case, minus the owner id and the default stereotype for a
        /// missing source.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseDerivedReqLinkSemanticViewData resultViewData, object parentEntity, UseCaseDerivedReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                }
            }
        }
    }
}
