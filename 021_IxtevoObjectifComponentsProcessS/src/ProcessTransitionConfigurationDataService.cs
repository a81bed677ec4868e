/*
 * Maps a state machine transition to ProcessTransitionConfigurationData for editing its guards and
 * actions. Loading fills four collections: the guard types and action types the transition's state
 * machine offers, which need depth above zero, and the transition's own actions and guards.
 * AreActionsAndGuardsLoaded records that the types were loaded, and CopyToEntity syncs the Actions
 * and Guards lists only when it is set. CreateEntity links a new transition to a state machine or
 * an element, and unwraps domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using RiaServices = Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// The view data service for the <see cref="ProcessTransitionConfigurationData"/> view data class.
    /// </summary>
    [AssociatedViewData(typeof(ProcessTransitionConfigurationData))]
    public class ProcessTransitionConfigurationDataService : EntityViewDataServiceBase<ProcessTransitionConfigurationData, ITransitionType>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(
            RiaSession session,
            ProcessTransitionConfigurationData resultViewData,
            object parentEntity,
            ITransitionType sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            var guardTypeChildEntities = new List<object>();
            var actionTypeChildEntities = new List<object>();
            IEnumerable<IStateMachineAction> actionChildEntities = new List<IStateMachineAction>();
            IEnumerable<IStateMachineGuard> guardChildEntities = new List<IStateMachineGuard>();

            if (sourceEntity != null)
            {
                // Both type lists come from the transition's StateMachine, and a single flag
                // covers both. At depth 0 they stay empty and the flag stays false.
                if (depth > 0)
                {
                    guardTypeChildEntities = GuardFactory.QueryAvailableGuards(session, sourceEntity.StateMachine).Items.Cast<object>().ToList();
                    actionTypeChildEntities = ActionFactory.QueryAvailableActions(session, sourceEntity.StateMachine).Items.Cast<object>().ToList();
                    resultViewData.AreActionsAndGuardsLoaded = true;
                }

                // The transition's own actions and guards are passed on at any depth. With a null
                // source they stay empty lists.
                actionChildEntities = sourceEntity.Actions;
                guardChildEntities = sourceEntity.Guards;
            }

            if (sourceEntity != null)
            {
                // Only at depth exactly 1 does this call the base class GetGrandChildCounts with
                // the transition's entity id.
                if (depth == 1)
                {
                    EntityId entityId = RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // A transition not yet created takes the parent it will be created under as its
                // owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
                }
            }

            // The guard types and the action types both use ProcessConfigurationTypeData. Every
            // collection here uses the same depth and filter.
            resultViewData.GuardTypes = ViewDataServiceFactory.QueryViewDataCollection<ProcessConfigurationTypeData>(session, guardTypeChildEntities, depth, filter);
            resultViewData.ActionTypes = ViewDataServiceFactory.QueryViewDataCollection<ProcessConfigurationTypeData>(session, actionTypeChildEntities, depth, filter);
            resultViewData.Actions = ViewDataServiceFactory.QueryViewDataCollection<ProcessActionViewData>(session, actionChildEntities, depth, filter);
            resultViewData.Guards = ViewDataServiceFactory.QueryViewDataCollection<ProcessGuardViewData>(session, guardChildEntities, depth, filter);

        }



        /// <inheritdoc/>
        protected override void CopyToEntity(
            RiaSession session,
            ITransitionType targetEntity,
            ProcessTransitionConfigurationData sourceViewData)
        {
            // Actions and guards are written back only together, and only when they were loaded.
            // Otherwise SaveOrUpdate saves the transition with its lists unchanged.
            if (sourceViewData.AreActionsAndGuardsLoaded)
            {
                ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Actions, sourceViewData.Actions);
                ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Guards, sourceViewData.Guards);
            }

            session.SaveOrUpdate(targetEntity);
        }



        /// <inheritdoc/>
        protected override ITransitionType CreateEntity(RiaSession session, object parentEntity)
        {
            ITransitionType stateManchineTransitionType = null;

            // IStateMachine is checked before IElement, so a parent that matches both only sets
            // StateMachine.
            if (parentEntity is IStateMachine)
            {
                IStateMachine stateMachine = (IStateMachine)parentEntity;
                stateManchineTransitionType = new ITransitionType();
                stateManchineTransitionType.StateMachine = stateMachine;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                stateManchineTransitionType = new ITransitionType();
                // An element parent is set through Parent. This differs from states, which are
                // added to the element's OwnedElements.
                stateManchineTransitionType.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                stateManchineTransitionType = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return stateManchineTransitionType;
        }
    }
}
