/*
 * Converts a final-node PseudoState, or one of its stored revisions, into flat view data and back,
 * and creates new final nodes under a parent. Reading copies the name, the stereotype id and name,
 * and the owner id. When no entity exists yet, only the parent's id is recorded. Creating attaches
 * a new PseudoState to a state machine or element parent, unwrapping wrapper parents first, and
 * gives it the global "FinalState" stereotype. Writing gives an unnamed node the default name
 * "FinalState" and then saves it.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

    public class ProcessStateMachineFinalNodeSemanticViewDataService: EntityAndRevisionViewDataServiceBase<ProcessStateMachineFinalNodeSemanticViewData, PseudoState, PseudoStateRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineFinalNodeSemanticViewData resultViewData, object parentEntity, PseudoState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.PseudoStateName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, the owner id still comes from the parent, so the view
                // data knows where a new node will belong.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, PseudoState targetEntity, ProcessStateMachineFinalNodeSemanticViewData sourceViewData)
        {
            // The default is written back into the view data itself, so the caller also sees
            // "FinalState" after the call.
            if (sourceViewData.PseudoStateName == null)
            {
                sourceViewData.PseudoStateName = "FinalState";
            }

            targetEntity.Name = sourceViewData.PseudoStateName;
            session.SaveOrUpdate(targetEntity);
        }

        protected override PseudoState CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineFinalNodeSemanticViewData sourceViewData)
        {
            // The parent-only overload builds and attaches the node. If no parent branch matches,
            // pseudoState is null, and assigning StereoType then throws.
            var pseudoState = this.CreateEntity(session, parentEntity);
            pseudoState.StereoType = session.GetGlobalStereoTypeByName("FinalState");
            return pseudoState;
        }

        protected override PseudoState CreateEntity(RiaSession session, object parentEntity)
        {
            PseudoState result = null;
            // Checks run in order, so a parent that is both an IStateMachine and an IElement takes
            // the state-machine branch and is not added to owned elements.
            if (parentEntity is IStateMachine)
            {
                var stateMachine = (IStateMachine)parentEntity;
                result = new PseudoState
                {
                    StateMachine = stateMachine
                };
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new PseudoState();
                // The element, not a StateMachine property, holds the link to the new node.
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses, so the wrapped instance goes
                // through the same checks. An unmatched instance still yields null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Unlike CopyFromEntity, this sets no owner id, and a null revision leaves the view data
        /// unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineFinalNodeSemanticViewData resultViewData, object parentEntity, PseudoStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.PseudoStateName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
