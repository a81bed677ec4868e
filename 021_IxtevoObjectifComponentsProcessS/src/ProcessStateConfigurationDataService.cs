/*
 * Maps a state machine state to ProcessStateConfigurationData for editing its actions. Loading
 * fills two collections: the action types the state machine offers, loaded only when depth is
 * above zero, and the state's own actions. It also sets the owner id. AreActionsLoaded records
 * whether the action types were loaded, and CopyToEntity writes the Actions list back only when it
 * is true. CreateEntity attaches a new state to a state machine or to an element, and unwraps
 * domain entity wrappers first.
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
    /// The view data service for the <see cref="ProcessStateConfigurationData"/> view data class.
    /// </summary>
    [AssociatedViewData(typeof(ProcessStateConfigurationData))]
    public class ProcessStateConfigurationDataService : EntityViewDataServiceBase<ProcessStateConfigurationData, IState>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(
            RiaSession session,
            ProcessStateConfigurationData resultViewData,
            object parentEntity,
            IState sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            var actionTypeChildEntities = new List<object>();
            IEnumerable<IStateMachineAction> actionChildEntities = new List<IStateMachineAction>();


            if (sourceEntity != null)
            {
                // At depth 0 the available action types are not queried and AreActionsLoaded stays
                // false. Saving such view data later leaves the state's actions untouched.
                if (depth > 0)
                {
                    actionTypeChildEntities = ActionFactory.QueryAvailableActions(session, sourceEntity.StateMachine).Items.Cast<object>().ToList();
                    resultViewData.AreActionsLoaded = true;
                }

                // The state's own actions are passed on at every depth. The depth given to
                // QueryViewDataCollection then decides how far they are loaded.
                actionChildEntities = sourceEntity.Actions;
            }
            else if (parentEntity is IStateMachine && depth > 0)
            {
                // A new state has no entity yet, so the available action types are queried from
                // the parent state machine. This also happens only when depth is above zero.
                actionTypeChildEntities = ActionFactory.QueryAvailableActions(session, parentEntity as IStateMachine).Items.Cast<object>().ToList();
                resultViewData.AreActionsLoaded = true;
            }

            if (sourceEntity != null)
            {
                // GetGrandChildCounts from the base class runs only when depth is exactly 1.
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
                // With no source, the parent stands in as the owner. A null parent leaves
                // OwnerEntityId unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
                }
            }

            resultViewData.ActionTypes = ViewDataServiceFactory.QueryViewDataCollection<ProcessConfigurationTypeData>(session, actionTypeChildEntities, depth, filter);
            resultViewData.Actions = ViewDataServiceFactory.QueryViewDataCollection<ProcessActionViewData>(session, actionChildEntities, depth, filter);

        }

        /// <inheritdoc/>
        protected override void CopyToEntity(
            RiaSession session,
            IState targetEntity,
            ProcessStateConfigurationData sourceViewData)
        {
            // SaveOwnedEntityList syncs the entity's Actions with the view data's list. The flag
            // stops that sync for view data whose actions were never loaded.
            if (sourceViewData.AreActionsLoaded)
            {
                ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Actions, sourceViewData.Actions);
            }

            session.SaveOrUpdate(targetEntity);
        }



        /// <inheritdoc/>
        protected override IState CreateEntity(RiaSession session, object parentEntity)
        {
            IState state = null;

            // IStateMachine is checked before IElement, so a parent that matches both only gets
            // its StateMachine link set.
            if (parentEntity is IStateMachine)
            {
                IStateMachine stateMachine = (IStateMachine)parentEntity;
                state = new IState();
                state.StateMachine = stateMachine;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                state = new IState();
                element.AddItemToOwnedElements(state);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and checked again. Any other parent type gives null.
                state = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return state;
        }
    }
}
