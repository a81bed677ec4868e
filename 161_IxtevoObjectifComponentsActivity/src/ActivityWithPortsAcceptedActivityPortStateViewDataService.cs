/*
 * Maps an accepted activity-port state between its entity and view data. Reading copies the state
 * element's id and name, its icon when it is an IState, and the owning port's id. Writing sets
 * only the chosen state element and saves. CreateEntity builds a new state attached to a parent
 * port, unwrapping wrapped parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class ActivityWithPortsAcceptedActivityPortStateViewDataService : EntityViewDataServiceBase<ActivityWithPortsAcceptedActivityPortStateViewData, AcceptedActivityPortState>
  {
    protected override void CopyFromEntity(RiaSession session, ActivityWithPortsAcceptedActivityPortStateViewData resultViewData, object parentEntity, AcceptedActivityPortState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // The icon exists only on IState, so a state element of another kind leaves Icon unset
        // while its id and name are still copied below.
        if (sourceEntity.StateElement is IState state)
        {
          resultViewData.Icon = state.Icon;
        }
      }

      if (sourceEntity != null)
      {
        if (sourceEntity.StateElement != null)
        {
          resultViewData.StateElementId = EntityService.GetEntityId(session, sourceEntity.StateElement);
          resultViewData.StateElementName = sourceEntity.StateElement.Name;
        }

        if (sourceEntity.ActivityPort != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityPort);
        }
      }
      else if (parentEntity != null)
      {
        // With no entity, the owner id is taken from the parent instead.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, AcceptedActivityPortState targetEntity, ActivityWithPortsAcceptedActivityPortStateViewData sourceViewData)
    {
      // Only the state element is written back; the icon, name and owner in the view data are not
      // applied here.
      targetEntity.StateElement = EntityService.QueryEntity<IStateElement>(session, sourceViewData.StateElementId);
      session.SaveOrUpdate(targetEntity);
    }

    protected override AcceptedActivityPortState CreateEntity(RiaSession session, object parentEntity)
    {
      AcceptedActivityPortState result = null;

      if (parentEntity is ActivityPort activityPort)
      {
        result = new AcceptedActivityPortState();
        activityPort.AddItemToAcceptedActivityPortStates(result);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapped parent is unwrapped and retried, so a wrapper around an ActivityPort also gets
        // a new state; a parent of any other type yields null.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
