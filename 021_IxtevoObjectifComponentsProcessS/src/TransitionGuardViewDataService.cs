/*
 * Builds the read-side view data for a state machine guard on a transition. For a stored guard it
 * sets a display Name that GuardFactory derives from FullTypeName, and the owner id of its
 * transition. For a guard that does not exist yet, the owner comes from the parent passed in. The
 * revision overload leaves the view data as it is.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// The view data service for the <see cref="TransitionGuardViewData"/> view data class.
    /// </summary>
    [AssociatedViewData(typeof(TransitionGuardViewData))]
    public class TransitionGuardViewDataService : EntityAndRevisionViewDataServiceBase<TransitionGuardViewData, IStateMachineGuard, IStateMachineGuardRevision>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(
          RiaSession session,
          TransitionGuardViewData resultViewData,
          object parentEntity,
          IStateMachineGuard sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            // set owner
            if (sourceEntity != null)
            {
                // The name comes from the guard type, so every guard of one FullTypeName shows the
                // same name.
                resultViewData.Name = GuardFactory.GetName(sourceEntity.FullTypeName);
                // A guard with no TransitionType still gets its name, but OwnerEntityId stays
                // unset.
                if (sourceEntity.TransitionType != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.TransitionType);
                }
            }
            else
            if (parentEntity != null)
            {
                // This branch runs only when there is no source. A null parent leaves the view
                // data empty.
                resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }


        /// <inheritdoc/>
        protected override void CopyFromEntityRevision(
          RiaSession session,
          TransitionGuardViewData resultViewData,
          object parentEntity,
          IStateMachineGuardRevision sourceEntity,
          int depth,
          IEnumerable<Filter> filter)
        {
        }
    }
}
