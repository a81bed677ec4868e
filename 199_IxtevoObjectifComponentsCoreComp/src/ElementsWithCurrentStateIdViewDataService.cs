/*
 * Fills an ElementsWithCurrentStateIdViewData with a collection of
 * ElementWithCurrentStateIdViewData built by the view-data factory. The source entity is not read.
 * The factory is always given a new empty list of elements, together with the caller's depth and
 * filter.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class ElementsWithCurrentStateIdViewDataService : EntityViewDataServiceBase<ElementsWithCurrentStateIdViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, ElementsWithCurrentStateIdViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);
      IEnumerable<IElement> elementEntities = new List<IElement>();

      resultViewData.Elements = ViewDataServiceFactory.QueryViewDataCollection<ElementWithCurrentStateIdViewData>(session, elementEntities, depth, filter);
    }
  }
}
