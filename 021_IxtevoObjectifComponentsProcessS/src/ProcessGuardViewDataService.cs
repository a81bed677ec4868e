/*
 * Maps state machine guards to and from ProcessGuardViewData. Loading copies XmlConfiguration and
 * FullTypeName and sets the owner from the guard's transition. For a guard that does not exist
 * yet, the owner comes from the parent passed in. Saving writes the same two fields back and saves
 * the entity. CreateEntity adds new guards only to transitions, and unwraps domain entity wrappers
 * until one is found.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using RiaServices = Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
  /// <summary>
  /// The view data service for the <see cref="ProcessGuardViewData"/> view data class.
  /// </summary>
  [RiaFramework.RiaServices.AssociatedViewData(typeof(ProcessGuardViewData))]
  public class ProcessGuardViewDataService : RiaFramework.RiaServices.EntityViewDataServiceBase<ProcessGuardViewData, IStateMachineGuard>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(
        RiaFramework.RiaServices.RiaSession session,
        ProcessGuardViewData resultViewData,
        object parentEntity,
        IStateMachineGuard sourceEntity,
        Type entityType,
        int depth,
        IEnumerable<RiaFilter.Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.XmlConfiguration = sourceEntity.XmlConfiguration;
        resultViewData.FullTypeName = sourceEntity.FullTypeName;

        // Only a transition can own a guard. When TransitionType is null, OwnerEntityId stays
        // unset.
        if (sourceEntity.TransitionType != null)
        {
          resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.TransitionType);
        }
      }
      else
      {
        // With a null source, the parent it will be created under stands in as the owner.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
        }
      }
    }

    /// <inheritdoc/>
    protected override void CopyToEntity(
        RiaFramework.RiaServices.RiaSession session,
        IStateMachineGuard targetEntity,
        ProcessGuardViewData sourceViewData)
    {
      targetEntity.XmlConfiguration = sourceViewData.XmlConfiguration;
      targetEntity.FullTypeName = sourceViewData.FullTypeName;

      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override IStateMachineGuard CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      IStateMachineGuard stateMachineGuard = null;

      // Transitions are the only direct parent that CreateEntity accepts. The new guard joins the
      // transition's Guards collection through AddItemToGuards.
      if (parentEntity is ITransitionType)
      {
        ITransitionType transitionType = (ITransitionType)parentEntity;
        stateMachineGuard = new IStateMachineGuard();
        transitionType.AddItemToGuards(stateMachineGuard);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Wrappers are unwrapped and checked again, so a wrapped transition works the same way.
        // Any other parent gives null.
        stateMachineGuard = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return stateMachineGuard;
    }
  }
}
