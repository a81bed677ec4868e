/*
 * Builds GoalDerivedRequirementViewData rows from the relationships between a goal and the
 * requirements derived from it, for both current entities and revisions. Each copy method fills in
 * the linked requirement's id, identifier, name and stereotype id and name. Only the entity
 * version also sets an owner id. LoadExtendingEntities attaches these rows as additional children
 * of goal dialogs. It finds the relationships through the goal's domain dependency targets,
 * filtered to the relationship type, and passes them through GetItems with the caller's filters.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class GoalDerivedRequirementViewDataService : EntityAndRevisionViewDataServiceBase<GoalDerivedRequirementViewData, GoalDerivedReqRshp, GoalDerivedReqRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, GoalDerivedRequirementViewData resultViewData, object parentEntity, GoalDerivedReqRshp sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Unlike the use case variant, no workload, fixed flag or stereotype hierarchy is
            // copied here.
            if (sourceEntity != null)
            {
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                    resultViewData.RequirementIdentifier = sourceEntity.Requirement.Identifier;
                    resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name;
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                }
                // If the relationship has no parent requirement, OwnerEntityId stays unset;
                // parentEntity is consulted only when sourceEntity is null.
                if (sourceEntity.ParentRequirement != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }


        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The goal is recognised by the exact runtime type name rather than by an interface,
            // so a subclass of that type fails this check. parentEntity must be non-null here
            // because GetType is called on it.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
            {
                // The cast expects the goal wrapper to derive from AbstractDomainEntityWrapper; if
                // it did not, this line would throw InvalidCastException.
                var entity = (AbstractDomainEntityWrapper)parentEntity;
                // The type argument limits the dependency targets to GoalDerivedReqRshp.
                // "DomainDependencyTargets" is the name passed to GetItems together with the
                // filters.
                foreach (var additionalData in GetItems(session, entity.GetDomainDependencyTargets<GoalDerivedReqRshp>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(additionalData, typeof(GoalDerivedRequirementViewData));
                }
            }

            // This is the revision counterpart of the check above. Both checks are always
            // evaluated, but an object has a single runtime type, so at most one of them matches.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")
            {
                var entity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var additionalData in GetItems(session, entity.GetDomainDependencyTargets<GoalDerivedReqRshpRevision>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(additionalData, typeof(GoalDerivedRequirementViewData));
                }
            }

        }


        /// <summary>
        /// The revision copy sets the same requirement and stereotype fields as CopyFromEntity but
        /// never sets OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalDerivedRequirementViewData resultViewData, object parentEntity, GoalDerivedReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                    resultViewData.RequirementIdentifier = sourceEntity.Requirement.Identifier;
                    resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name;
                    if (sourceEntity.Requirement.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Requirement.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Requirement.Instance.StereoType.Name;
                    }
                }
            }
        }

    }
}
