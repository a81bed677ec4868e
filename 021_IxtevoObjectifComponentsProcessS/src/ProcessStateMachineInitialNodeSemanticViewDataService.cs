/*
 * Maps the initial pseudo-state of a process state machine to and from its semantic view data, for
 * both live entities and their revisions. Reading copies the name and the stereotype's id and
 * name, and for live entities also the owner id. Writing enforces a single initial state per
 * machine, defaults a missing name, makes the pseudo-state the machine's InitialState, and saves
 * both the machine and the pseudo-state. Creation builds the pseudo-state under a state machine or
 * an element, then names it and gives it the global InitialState stereotype.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    [Export]
    public class ProcessStateMachineInitialNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineInitialNodeSemanticViewData,
                                                                                                    PseudoState, PseudoStateRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineInitialNodeSemanticViewData resultViewData, object parentEntity, PseudoState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.PseudoStateName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, PseudoState targetEntity, ProcessStateMachineInitialNodeSemanticViewData sourceViewData)
        {
            // Saving fails if the machine already points to a different initial state. Re-saving
            // the same one passes. A pseudo-state without a StateMachine skips this check.
            if (targetEntity.StateMachine != null && targetEntity.StateMachine.InitialState != null && targetEntity.StateMachine.InitialState != targetEntity)
            {
                throw new ArgumentException("There can be only one InitialState in each StateMachine.");
            }
            if (sourceViewData.PseudoStateName == null)
            {
                // The default is written back into the view data object as well, so the caller's
                // instance also holds this name afterwards.
                sourceViewData.PseudoStateName = "InitialState";
            }
            // If present, the machine is linked and saved before the pseudo-state's own fields are written.
            if (targetEntity.StateMachine != null)
            {
                targetEntity.StateMachine.InitialState = targetEntity;
                session.SaveOrUpdate(targetEntity.StateMachine);
            }

            // The name comes from the view data only; the stereotype is not changed on save.
            targetEntity.Name = sourceViewData.PseudoStateName;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Ignores sourceViewData: the two-argument overload attaches the pseudo-state, then the
        /// name and stereotype are always set to InitialState, whatever the dialog holds.
        /// </summary>
        protected override PseudoState CreateEntity(RiaSession session, Object parentEntity, ProcessStateMachineInitialNodeSemanticViewData sourceViewData)
        {
            PseudoState pseudoState = CreateEntity(session, parentEntity);

            pseudoState.Name = "InitialState";
            pseudoState.StereoType = session.GetGlobalStereoTypeByName("InitialState");

            return pseudoState;
        }

        protected override PseudoState CreateEntity(RiaSession session, Object parentEntity)
        {
            PseudoState newEntity = null;

            // IStateMachine is tested before IElement, so a parent of both kinds gets the
            // StateMachine link rather than an owned-element entry; a parent that matches no
            // branch yields null.
            if (parentEntity is IStateMachine)
            {
                var stateMachine = (IStateMachine)parentEntity;
                // Only StateMachine is set here; the machine's InitialState points at the new
                // pseudo-state once CopyToEntity runs.
                newEntity = new PseudoState { StateMachine = stateMachine };
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                newEntity = new PseudoState();
                owner.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped with GetInstance, and the call repeats on the
                // inner object.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity: it copies the name and stereotype but sets no
        /// owner id and has no parentEntity fallback, so a null revision leaves the view data
        /// unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineInitialNodeSemanticViewData resultViewData, object parentEntity, PseudoStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.PseudoStateName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
