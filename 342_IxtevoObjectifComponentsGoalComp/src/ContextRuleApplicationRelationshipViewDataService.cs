/*
 * Maps a ContextRuleApplication to and from its relationship view data, and also reads stored
 * revisions of it. The entity references an applied SystemContextRule, an applying PlannedSystem
 * and a stereotype. These travel to the view only as entity ids, with the stereotype name as well.
 * CopyToEntity fills in a default stereotype when none is given, resolves every id back to an
 * entity and saves. CreateEntity hangs the new entity under a SystemContextRule or under an
 * element, unwrapping domain wrappers first.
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
    [RiaViewDataService(typeof(ContextRuleApplicationRelationshipViewData), typeof(ContextRuleApplication))]
    public class ContextRuleApplicationRelationshipViewDataService :
        EntityAndRevisionViewDataServiceBase<ContextRuleApplicationRelationshipViewData, ContextRuleApplication, ContextRuleApplicationRevision>
    {
        #region CopyFromEntity / CopyToEntity / CreateEntity

        protected override void CopyFromEntity(RiaSession session, ContextRuleApplicationRelationshipViewData resultViewData, Object parentEntity, ContextRuleApplication sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, only the owner id can be filled from the given parent, and
            // every other field keeps its default.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    // The name is copied alongside the id so the view can label the stereotype
                    // without loading it.
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.AppliedSystemContextRule != null)
                {
                    resultViewData.AppliedSystemContextRuleId = EntityService.GetEntityId(session, sourceEntity.AppliedSystemContextRule);
                }

                // Like the other references, the planned system id is set only when the link
                // exists.
                if (sourceEntity.ApplyingPlannedSystem != null)
                {
                    resultViewData.ApplyingPlannedSystemId = EntityService.GetEntityId(session, sourceEntity.ApplyingPlannedSystem);
                }

                // Only a rule parent counts as owner, so an application created under an element
                // reports no owner id.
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

        protected override void CopyToEntity(RiaSession session, ContextRuleApplication targetEntity, ContextRuleApplicationRelationshipViewData sourceViewData)
        {
            // View data marked query-only returns before any entity field or stereotype default is
            // touched.
            if (sourceViewData.IsQueryOnly) { return; }

            // The default stereotype is looked up by the entity type's name and written into the
            // view data, so the stereotype assignment two steps on finds an id.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextRuleApplication"));
            }

            // The wrapper's own Name is cleared, and the user's name is stored on Instance.Name,
            // where CopyFromEntity reads it.
            targetEntity.Name = string.Empty;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Ids are resolved in this session, so the saved entity refers to entities loaded in
            // the same session.
            targetEntity.ApplyingPlannedSystem = EntityService.QueryEntity<PlannedSystem>(session, sourceViewData.ApplyingPlannedSystemId);
            targetEntity.AppliedSystemContextRule = EntityService.QueryEntity<SystemContextRule>(session, sourceViewData.AppliedSystemContextRuleId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override ContextRuleApplication CreateEntity(RiaSession session, Object parentEntity)
        {
            ContextRuleApplication contextRuleApplication = null;

            // A SystemContextRule parent is tested first and becomes ParentSystemContextRule,
            // which is the owner CopyFromEntity reports.
            if (parentEntity is SystemContextRule)
            {
                SystemContextRule parent = (SystemContextRule)parentEntity;
                contextRuleApplication = new ContextRuleApplication(session);

                contextRuleApplication.ParentSystemContextRule = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                contextRuleApplication = new ContextRuleApplication(session);

                contextRuleApplication.Instance.Parent = parent;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                contextRuleApplication = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return contextRuleApplication;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ContextRuleApplicationRelationshipViewData resultViewData, Object parentEntity, ContextRuleApplicationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision is read with the same mapping as the live entity, minus the owner id, and
            // parentEntity is ignored.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.AppliedSystemContextRule != null)
                {
                    resultViewData.AppliedSystemContextRuleId = EntityService.GetEntityId(session, sourceEntity.AppliedSystemContextRule);
                }

                if (sourceEntity.ApplyingPlannedSystem != null)
                {
                    resultViewData.ApplyingPlannedSystemId = EntityService.GetEntityId(session, sourceEntity.ApplyingPlannedSystem);
                }
            }
        }

        #endregion
    }
}
