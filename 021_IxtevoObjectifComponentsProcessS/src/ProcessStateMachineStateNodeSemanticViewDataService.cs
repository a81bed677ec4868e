/*
 * Maps a state of a process state machine to and from its semantic view data, for live entities
 * and their revisions. Reading copies the name, the icon and the stereotype's id and name. For
 * live entities it also sets an owner id, taken from Owner or, when there is no entity, from
 * parentEntity. Writing sets the name, the icon and the stereotype looked up by id, then saves.
 * New states are attached to a state machine or an element, with wrapped parents unwrapped first.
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
    public class ProcessStateMachineStateNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineStateNodeSemanticViewData,
                                                                                                    IState, IStateRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineStateNodeSemanticViewData resultViewData, object parentEntity, IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StateName = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;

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
                // With no state entity only the owner id is filled, from parentEntity.
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, IState targetEntity, ProcessStateMachineStateNodeSemanticViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.StateName;

            // The stereotype is always re-queried from StereoTypeId rather than kept, so the view
            // data's id decides the saved stereotype.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Icon = sourceViewData.Icon;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Unlike the initial-node service, no name or stereotype is set at creation; those come
        /// from CopyToEntity. IStateMachine is tested before IElement, and a parent that matches no
        /// branch yields null.
        /// </summary>
        protected override IState CreateEntity(RiaSession session, Object parentEntity)
        {
            IState newEntity = null;

            if (parentEntity is IStateMachine)
            {
                var owner = (IStateMachine)parentEntity;
                // A state under a machine is linked only through StateMachine and is not added to
                // any owned-elements list.
                newEntity = new IState { StateMachine = owner };
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                newEntity = new IState();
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
        /// The revision copy mirrors CopyFromEntity's name, icon and stereotype fields but sets no
        /// owner id and has no parentEntity fallback.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineStateNodeSemanticViewData resultViewData, object parentEntity, IStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StateName = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
