/*
 * Maps ViewType entities to and from view data for the user board. CopyFromEntity copies the fully
 * qualified name and view UUID and takes the owner from the view type's Component, or from the
 * parent entity when no view type is given. CopyToEntity writes those two values back and saves,
 * and CreateEntity builds a new view type under a Component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class UserBoardViewTypeViewDataService : EntityViewDataServiceBase<UserBoardViewTypeViewData, ViewType>
  {
    protected override void CopyFromEntity(RiaSession session, UserBoardViewTypeViewData resultViewData, object parentEntity, ViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
      	resultViewData.FullyQualifiedName = sourceEntity.FullyQualifiedName;
      	resultViewData.ViewUuid = sourceEntity.ViewUuid;
		if	(sourceEntity.Component != null)
		{
		  resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Component);
		}
      }
      else if (parentEntity != null)
      {
      	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, ViewType targetEntity, UserBoardViewTypeViewData sourceViewData)
    {
      // The owner is not changed here; only the name and UUID are copied back.
      targetEntity.FullyQualifiedName = sourceViewData.FullyQualifiedName;
      targetEntity.ViewUuid = sourceViewData.ViewUuid;
      session.SaveOrUpdate(targetEntity);
    }

    protected override ViewType CreateEntity(RiaSession session, object parentEntity)
    {
      ViewType viewType = null;
      // A wrapper is unwrapped and retried; any other parent returns null.
      if (parentEntity is Component)
      {
	    Component parent = (Component)parentEntity;
        viewType = new ViewType();
	    // Adding through AddItemToViewTypes links the new view type to the component.
	    parent.AddItemToViewTypes(viewType);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        viewType = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return viewType;
    }
  }
}
