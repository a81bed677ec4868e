/*
 * Builds the information shown before an entity is deleted: its name and a collection describing
 * the elements that reference it. Only sources that cast to IElement contribute a name and
 * references. Each reference is turned into DeleteEntityReferenceViewData through the view-data
 * factory, with the caller's depth and filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class DeleteEntityInfoViewDataService : EntityViewDataServiceBase<DeleteEntityInfoViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, DeleteEntityInfoViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);
      // Starts as an empty list so the factory call below always receives a sequence, even for a
      // null or non-element source.
      IEnumerable<object> referencedBy = new List<object>();

      // IElement
      IElement sourceElement;
      if (sourceEntity != null && sourceEntity.TryCastToIElement(out sourceElement))
      {
        resultViewData.Name = sourceElement.Name;
        referencedBy = DeleteElementsService.GetReferencingElements(session, sourceElement);
      }
      resultViewData.References = ViewDataServiceFactory.QueryViewDataCollection<DeleteEntityReferenceViewData>(session, referencedBy, depth, filter);
    }
  }
}
