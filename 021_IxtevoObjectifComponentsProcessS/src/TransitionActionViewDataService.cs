/*
 * Builds the read-side view data for a state machine action, shown as part of a transition or
 * state. For a stored action it sets a display Name that ActionFactory derives from FullTypeName,
 * and the owner: the transition first, else the state. For an action that does not exist yet, the
 * owner comes from the parent passed in. The revision overload leaves the view data as it is.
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
  /// The view data service for the <see cref="TransitionActionViewData"/> view data class.
  /// </summary>
  [AssociatedViewData(typeof(TransitionActionViewData))]
  public class TransitionActionViewDataService : EntityAndRevisionViewDataServiceBase<TransitionActionViewData, IStateMachineAction, IStateMachineActionRevision>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(
      RiaSession session,
      TransitionActionViewData resultViewData,
      object parentEntity,
      IStateMachineAction sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // set owner
      if (sourceEntity != null)
      {
        // Name comes from the action type and not from the entity, so two actions of one type show
        // the same name.
        resultViewData.Name = ActionFactory.GetName(sourceEntity.FullTypeName);
        // The transition is checked before the state. With neither, OwnerEntityId stays unset.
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
        // With no source and no parent, the view data keeps no owner and no name.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
      }

    }


    /// <inheritdoc/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      TransitionActionViewData resultViewData,
      object parentEntity,
      IStateMachineActionRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
    }

  }
}
