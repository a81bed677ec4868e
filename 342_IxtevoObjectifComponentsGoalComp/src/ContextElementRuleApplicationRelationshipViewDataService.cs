/*
 * Maps a ContextElementRuleApplication to and from its relationship view data, and applies the
 * same read mapping to a stored revision. The entity references an applying SystemContextElement,
 * an applied SystemContextRule and a stereotype. The view data holds only their entity ids plus
 * the stereotype name, so CopyToEntity resolves each id back through EntityService before saving.
 * CreateEntity attaches a new application either to a parent SystemContextRule or to an element,
 * unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    [RiaViewDataService(typeof(ContextElementRuleApplicationRelationshipViewData), typeof(ContextElementRuleApplication))]
    public class ContextElementRuleApplicationRelationshipViewDataService :
        EntityAndRevisionViewDataServiceBase<ContextElementRuleApplicationRelationshipViewData, ContextElementRuleApplication, ContextElementRuleApplicationRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ContextElementRuleApplicationRelationshipViewData resultViewData, Object parentEntity, ContextElementRuleApplication sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each reference is copied as an id only when it is set, so a missing link leaves the
            // matching view data id at its default.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.ApplyingContextElement != null)
                {
                    resultViewData.ApplyingContextElementId = EntityService.GetEntityId(session, sourceEntity.ApplyingContextElement);
                }

                if (sourceEntity.AppliedSystemContextRule != null)
                {
                    resultViewData.AppliedSystemContextRuleId = EntityService.GetEntityId(session, sourceEntity.AppliedSystemContextRule);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    // The stereotype id and its name are both copied, so the view can show the
                    // name without holding the stereotype entity.
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner is the parent rule, so an application attached under an element
                // through Instance.Parent gets no owner id here.
                if (sourceEntity.ParentSystemContextRule != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextRule);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ContextElementRuleApplication targetEntity, ContextElementRuleApplicationRelationshipViewData sourceViewData)
        {
            // Query-only view data is never written back, and nothing is changed or saved.
            if (sourceViewData.IsQueryOnly) { return; }

            // A missing stereotype falls back to the global one named after the entity type. The
            // id is stored into the view data itself, and this must happen before the stereotype
            // lookup below.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextElementRuleApplication"));
            }

            // The wrapper's own Name is cleared, while the edited name goes onto Instance.Name,
            // the field CopyFromEntity reads.
            targetEntity.Name = string.Empty;

            targetEntity.Instance.Name = sourceViewData.Name;
            // Each id from the view data is turned back into an entity of this session before it
            // is assigned.
            targetEntity.ApplyingContextElement = EntityService.QueryEntity<SystemContextElement>(session, sourceViewData.ApplyingContextElementId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.AppliedSystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, sourceViewData.AppliedSystemContextRuleId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override ContextElementRuleApplication CreateEntity(RiaSession session, Object parentEntity)
        {
            ContextElementRuleApplication contextElementRuleApplication = null;

            // A rule parent sets ParentSystemContextRule, which CopyFromEntity reports as the
            // owner; an element parent is set on Instance.Parent instead.
            if (parentEntity is SystemContextRule)
            {
                SystemContextRule parent = (SystemContextRule)parentEntity;
                contextElementRuleApplication = new ContextElementRuleApplication(session);

                contextElementRuleApplication.ParentSystemContextRule = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                contextElementRuleApplication = new ContextElementRuleApplication(session);

                contextElementRuleApplication.Instance.Parent = parent;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                contextElementRuleApplication = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return contextElementRuleApplication;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ContextElementRuleApplicationRelationshipViewData resultViewData, Object parentEntity, ContextElementRuleApplicationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision gets the same field mapping as CopyFromEntity but no owner id, and a null
            // revision leaves the view data untouched.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.ApplyingContextElement != null)
                {
                    resultViewData.ApplyingContextElementId = EntityService.GetEntityId(session, sourceEntity.ApplyingContextElement);
                }

                if (sourceEntity.AppliedSystemContextRule != null)
                {
                    resultViewData.AppliedSystemContextRuleId = EntityService.GetEntityId(session, sourceEntity.AppliedSystemContextRule);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
