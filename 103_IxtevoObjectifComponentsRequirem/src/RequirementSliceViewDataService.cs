/*
 * Builds a slice view of a requirement: its name, planned workload, current state, stereotype
 * hierarchy, use-case slice story links, test cases loaded as extending entities, and the id of
 * its owning package or pattern. Writing copies the name and workload back, reconciles the current
 * state against the stored one, saves the requirement and then the owned slice story list.
 * Creation attaches a new requirement to a package, a pattern, a generic element or the contents
 * of a wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    #region RequirementSliceViewDataService

    public class RequirementSliceViewDataService : EntityViewDataServiceBase<RequirementSliceViewData, Requirement>
    {
        #region Overrides of EntityViewDataServiceBase<RequirementSliceViewData,Requirement>

        protected override void CopyFromEntity(RiaSession session, RequirementSliceViewData resultViewData, object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> testCases = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
                testCases = ViewDataServiceFactory.LoadExtendingEntities<RequirementSliceViewData>(session, "TestCases", sourceEntity, filter);

            // With no entity, the hierarchy is an empty string rather than null.
            resultViewData.StereoTypeHierarchy = sourceEntity == null ? string.Empty : sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;

                #region SliceUseCaseStoryViewData

                // Grandchild counts are fetched only at depth 1. At other depths counts stays
                // null, and both child collections are queried without it.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, id);
                }

                #endregion
                resultViewData.PlannedWorkload = sourceEntity.PlannedWorkload;
                
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                }


                #region SliceUseCaseStoryViewData

                var useCaseSliceStoryRshps = GetItems(session, sourceEntity.UseCaseSliceStoryRshps, "UseCaseSliceStoryRshps", filter);
                resultViewData.UseCaseSliceStoryRshps = ViewDataServiceFactory.QueryViewDataCollection<SliceUseCaseStoryViewData>(session, useCaseSliceStoryRshps, depth, filter, counts);
                resultViewData.TestCases = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, testCases, depth, filter, counts);

                #endregion

                // Package takes precedence over ParentAsPattern; with neither, OwnerEntityId is
                // left unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }

            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, RequirementSliceViewData sourceViewData)
        {
            targetEntity.PlannedWorkload = sourceViewData.PlannedWorkload;

            targetEntity.Instance.Name = sourceViewData.Name;
            // The stored state's id is taken before any change so the incoming id can be compared
            // with it.
            EntityId oldCurrentStateId = targetEntity.Instance.CurrentState == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.CurrentState);
            if (sourceViewData.CurrentStateId == null)
            {
                targetEntity.Instance.CurrentState = null;
            }
            else if (!sourceViewData.CurrentStateId.EqualsIgnoreVersion(oldCurrentStateId))
            {
                // A different state entity was chosen, so it is loaded by id and replaces the
                // current one.
                targetEntity.Instance.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            }
            else if (oldCurrentStateId == sourceViewData.CurrentStateId)
            {
                // The state matches by both comparisons, so only the icon is edited. The state
                // entity is saved itself because it is a separate object from the requirement.
                targetEntity.Instance.CurrentState.Icon = sourceViewData.CurrentStateIcon;
                session.SaveOrUpdate(targetEntity.Instance.CurrentState);
            }
            else
            {
                // Ids that are equal by EqualsIgnoreVersion but not by == end up here. They are
                // reported as a version conflict before the requirement is saved.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
            // The owned slice story list is synchronised only after the requirement itself has
            // been saved.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UseCaseSliceStoryRshps, sourceViewData.UseCaseSliceStoryRshps);
        }

        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement result = null;
            // IPackage is tested first, then Pattern, then IElement; the first match decides which
            // parent link is set. A parent that matches none of these and is not a wrapper returns
            // null.
            if (parentEntity is IPackage)
            {
                var owner = (IPackage)parentEntity;
                result = new Requirement(session);
                result.Package = owner;
            }
            else if (parentEntity is Pattern)
            {
                var owner = (Pattern)parentEntity;
                result = new Requirement(session);
                result.ParentAsPattern = owner;
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                result = new Requirement(session);
                result.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and retried. A null parent reaches GetType and throws.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
    }

    #endregion
}
