/*
 * Maps state machine actions to and from ProcessActionViewData. Loading copies four configuration
 * fields and sets the owner: a transition or a state, or for a new action with no entity, the
 * parent it will be created under. After loading and after saving, the action implementation named
 * by FullTypeName is looked up in ActionFactory and gets a load or save hook. CreateEntity adds a
 * new action to a transition or a state and unwraps domain entity wrappers until one of those is
 * reached.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using RiaServices = Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// The view data service for the <see cref="ProcessActionViewData"/> view data class.
    /// </summary>
    [RiaFramework.RiaServices.AssociatedViewData(typeof(ProcessActionViewData))]
    public class ProcessActionViewDataService : RiaFramework.RiaServices.EntityViewDataServiceBase<ProcessActionViewData, IStateMachineAction>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(
            RiaFramework.RiaServices.RiaSession session,
            ProcessActionViewData resultViewData,
            object parentEntity,
            IStateMachineAction sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // A null source stands for an action that does not exist yet. Only its owner id can be
            // filled, and that comes from parentEntity.
            if (sourceEntity != null)
            {
                resultViewData.InvokeType = sourceEntity.InvokeType;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.XmlConfiguration = sourceEntity.XmlConfiguration;
                resultViewData.FullTypeName = sourceEntity.FullTypeName;

                // The transition parent is checked first, so an action linked to both a transition
                // and a state gets the transition as its owner. With neither parent, OwnerEntityId
                // is left unset.
                if (sourceEntity.ParentAsTransition != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsTransition);
                }
                else if (sourceEntity.ParentAsState != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsState);
                }

            }
            else
            {
                // With no source and no parent, the view data is returned with no fields set at
                // all.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
                }
            }
        }



        protected override void AfterCopyFromEntity(RiaFramework.RiaServices.RiaSession session, ProcessActionViewData resultViewData, object parentEntity, IStateMachineAction sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // FullTypeName picks the action implementation. A name that ActionFactory does not
            // resolve returns null, and loading then ends without any extra step.
            var action = ActionFactory.QueryAction(sourceEntity.FullTypeName);
            if (action != null)
            {
                action.OnLoadAction(session, resultViewData, sourceEntity);
            }
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(
            RiaFramework.RiaServices.RiaSession session,
            IStateMachineAction targetEntity,
            ProcessActionViewData sourceViewData)
        {
            targetEntity.InvokeType = sourceViewData.InvokeType;
            targetEntity.Position = sourceViewData.Position;
            targetEntity.XmlConfiguration = sourceViewData.XmlConfiguration;
            targetEntity.FullTypeName = sourceViewData.FullTypeName;

            // The entity is saved here, before AfterCopyToEntity runs the action's own save hook.
            session.SaveOrUpdate(targetEntity);
        }

        protected override void AfterCopyToEntity(RiaFramework.RiaServices.RiaSession session, IStateMachineAction targetEntity, ProcessActionViewData sourceViewData)
        {
            // The lookup uses the entity's FullTypeName, which CopyToEntity has just set from the
            // view data, so the hook that runs belongs to the type the user chose.
            var action = ActionFactory.QueryAction(targetEntity.FullTypeName);
            if (action != null)
            {
                action.OnSaveAction(session, targetEntity);
            }
        }

        /// <inheritdoc/>
        protected override IStateMachineAction CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
        {
            IStateMachineAction stateMachineAction = null;

            // A transition parent is checked before a state parent. Each new action is added to
            // its parent's Actions collection through AddItemToActions, so it belongs to that
            // parent as soon as it is created.
            if (parentEntity is ITransitionType)
            {
                ITransitionType transitionType = (ITransitionType)parentEntity;
                stateMachineAction = new IStateMachineAction();
                transitionType.AddItemToActions(stateMachineAction);
            }
            else if (parentEntity is IState)
            {
                IState state = (IState)parentEntity;
                stateMachineAction = new IStateMachineAction();
                state.AddItemToActions(stateMachineAction);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance, and CreateEntity runs again on the
                // inner object. When no branch matches, the method returns null.
                stateMachineAction = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return stateMachineAction;
        }
    }
}
