/*
 * Turns an ElementAccessHistory into view data holding its element accesses as
 * ElementAccessViewData items, plus the id of the project user that owns it. The accesses are
 * first narrowed by GetItems under the name "ElementAccesses" with the given filter, then mapped
 * by the factory. When no history exists, the owner id comes from the parent entity instead.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class ElementAccessHistoryViewDataService : EntityViewDataServiceBase<ElementAccessHistoryViewData, ElementAccessHistory>
  {
    protected override void CopyFromEntity(RiaSession session, ElementAccessHistoryViewData resultViewData, object parentEntity, ElementAccessHistory sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      IEnumerable<ElementAccess> elementAccessEntities = new List<ElementAccess>();
      if (sourceEntity != null)
      {
        elementAccessEntities = GetItems(session, sourceEntity.ElementAccesses, "ElementAccesses", filter);
      }

      if (sourceEntity != null)
      {
        // get child counts
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at the top requested level, depth 1, and are passed
        // to the factory with the access collection; at any other depth null is passed.
        if (depth == 1)
        {
          EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, ownerId);
        }

        resultViewData.ElementAccesses = ViewDataServiceFactory.QueryViewDataCollection<ElementAccessViewData>(session, elementAccessEntities, depth, filter, grandChildCounts);

        if (sourceEntity.ProjectUser != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }

    }
  }
}
