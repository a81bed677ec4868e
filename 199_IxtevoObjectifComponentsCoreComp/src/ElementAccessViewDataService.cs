/*
 * Flattens one ElementAccess into view data: the access time, the accessed element's id, name,
 * stereotype and current state, and the id of the history that holds it. Each navigation property
 * is null-checked before use, so a partly populated access fills only what is present. A null
 * access sets just the owner id, taken from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class ElementAccessViewDataService : EntityViewDataServiceBase<ElementAccessViewData, ElementAccess>
  {
    protected override void CopyFromEntity(RiaSession session, ElementAccessViewData resultViewData, object parentEntity, ElementAccess sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // stereotype information
      if ((sourceEntity != null) && (sourceEntity.Element != null) && (sourceEntity.Element.StereoType != null))
      {
        // load full stereotype hierarchy
        resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
      }

      // The stereotype hierarchy loaded above is kept apart from the flat stereotype id and name
      // set here; both depend on Element.StereoType being non-null.
      if (sourceEntity != null)
      {
        resultViewData.AccessDateTime = sourceEntity.AccessDateTime;
        if (sourceEntity.Element != null)
        {
          resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
          resultViewData.Name = sourceEntity.Element.Name;
          if (sourceEntity.Element.StereoType != null)
          {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
          }
          if (sourceEntity.Element.CurrentState != null)
          {
            // The state icon, id and name are copied together, and only when the element has a
            // current state.
            resultViewData.CurrentStateIcon = sourceEntity.Element.CurrentState.Icon;
            resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Element.CurrentState);
            resultViewData.CurrentStateName = sourceEntity.Element.CurrentState.Name;
          }
        }
        // The owner id points to the containing ElementAccessHistory rather than to the accessed
        // element.
        if (sourceEntity.ElementAccessHistory != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ElementAccessHistory);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
