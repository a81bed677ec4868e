/*
 * Creates QueryType entities for query type dialogs and attaches each new one to its parent.
 * Copying between the entity and the dialog data throws NotImplementedException in both
 * directions, so creation is the only working operation here.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
  public class QueryTypeDialogDataService : EntityViewDataServiceBase<QueryTypeDialogData, QueryType>
  {
    protected override void CopyFromEntity(RiaSession session, QueryTypeDialogData resultViewData, object? parentEntity, QueryType? sourceEntity, Type entityType, int depth, IEnumerable<Filter>? filter)
    {
      throw new NotImplementedException("use QueryTypeService instead.");
    }
    protected override void CopyToEntity(RiaSession session, QueryType targetEntity, QueryTypeDialogData sourceViewData)
    {
      throw new NotImplementedException("use QueryTypeService instead.");
    }
    protected override QueryType CreateEntity(RiaSession session, object parentEntity)
    {
      QueryType? result = null;
      // The package test comes first, so an object that is both a package and an element is only
      // assigned as Package. It is never added to owned elements.
      if (parentEntity is IPackage)
      {
        var package = (IPackage)parentEntity;
        result = new QueryType();
        result.Package = package;
      }
      else if (parentEntity is IElement)
      {
        var parent_IElement = (IElement)parentEntity;
        result = new QueryType();
        parent_IElement.AddItemToOwnedElements(result);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // The wrapper is unwrapped through GetInstance and the method calls itself, so the wrapped
        // object goes through the same package and element tests.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result!;
    }
  }
}
