/*
 * Maps an IElement to view data carrying its name, stereotype hierarchy, stereotype id and name,
 * current state id and owner id. Only the id of the current state is copied, not its icon or name.
 * A null element sets only the owner id, taken from the parent entity.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class ElementWithCurrentStateIdViewDataService : EntityViewDataServiceBase<ElementWithCurrentStateIdViewData, IElement>
  {
    protected override void CopyFromEntity(RiaSession session, ElementWithCurrentStateIdViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // stereotype information
      if ((sourceEntity != null) && (sourceEntity.StereoType != null))
      {
        // load full stereotype hierarchy
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
      }

      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // The current state id stays unset when the element has no current state.
        if(sourceEntity.CurrentState != null)
        {
          resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
        }
        // The owner id comes from the element's own Owner. A non-null element without an owner
        // leaves it unset, even when a parent entity was passed.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
