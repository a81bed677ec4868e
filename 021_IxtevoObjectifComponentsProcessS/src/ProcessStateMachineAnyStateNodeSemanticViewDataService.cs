/*
 * Maps the PseudoState behind an "any state" node to and from its semantic view data, for both
 * live entities and stored revisions. The read methods copy the name and stereotype id and name,
 * plus the owner id for live entities. When there is no entity, only the owner id of the parent is
 * filled in. On write, the name is defaulted and the entity is saved. New PseudoStates are
 * attached to their parent according to the parent's type and are given the global "AnyState"
 * stereotype.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    public class ProcessStateMachineAnyStateNodeSemanticViewDataService :
        EntityAndRevisionViewDataServiceBase<ProcessStateMachineAnyStateNodeSemanticViewData,
            PseudoState, PseudoStateRevision>
    {
        /// <summary>
        /// A null sourceEntity marks view data for an entity that does not exist yet, so the only
        /// thing filled in is the owner id taken from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ProcessStateMachineAnyStateNodeSemanticViewData resultViewData, object parentEntity, PseudoState sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Copy properties
                resultViewData.PseudoStateName = sourceEntity.Name;

                // Copy references
                if (sourceEntity.StereoType != null)
                {
                    // The stereotype id and name are set together and only when a stereotype is
                    // attached; otherwise both keep the view data's defaults.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revisions copy only the name and stereotype, never an owner id, and a null revision
        /// leaves resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineAnyStateNodeSemanticViewData resultViewData, object parentEntity, PseudoStateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Copy properties
                resultViewData.PseudoStateName = sourceEntity.Name;

                // Copy references
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// A null name is replaced on the incoming view data itself, so the caller's object also
        /// ends up with "AnyState"; the stereotype is not written back here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PseudoState targetEntity, ProcessStateMachineAnyStateNodeSemanticViewData sourceViewData)
        {
            // Copy properties
            if (sourceViewData.PseudoStateName == null)
                sourceViewData.PseudoStateName = "AnyState";
            targetEntity.Name = sourceViewData.PseudoStateName;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the entity through the parent-based overload and then looks up the global
        /// stereotype by the name "AnyState".
        /// </summary>
        protected override PseudoState CreateEntity(RiaSession session, object parentEntity, ProcessStateMachineAnyStateNodeSemanticViewData sourceViewData)
        {
            var entity = CreateEntity(session, parentEntity);
            entity.StereoType = session.GetGlobalStereoTypeByName("AnyState");
            return entity;
        }

        /// <summary>
        /// The parent's type decides how the new PseudoState is attached. IStateMachine is tested
        /// before IElement, so a parent implementing both is linked through StateMachine rather
        /// than owned elements. Wrappers are unwrapped and the method recurses on the inner
        /// instance. Any other parent type returns null.
        /// </summary>
        protected override PseudoState CreateEntity(RiaSession session, object parentEntity)
        {
            PseudoState result = null;
            if (parentEntity is IStateMachine)
            {
                var myOwner = (IStateMachine) parentEntity;
                result = new PseudoState();
                result.StateMachine = myOwner;
            }
            else if (parentEntity is IElement)
            {
                var myOwner = (IElement) parentEntity;
                result = new PseudoState();
                myOwner.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapper
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return result;
        }
    }
}
