/*
 * Converts an IElement to and from ImportLogEntryViewData and creates new elements for import log
 * entries. Reading copies the name, stereotype and owner id. Writing copies the name, looks up the
 * stereotype by id and then saves the element through the session. Creation attaches a new
 * IElement to an owning element, unwrapping IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class ImportLogEntryViewDataService : EntityViewDataServiceBase<ImportLogEntryViewData, IElement>
  {
    protected override void CopyFromEntity(RiaSession session, ImportLogEntryViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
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

    protected override void CopyToEntity(RiaSession session, IElement targetEntity, ImportLogEntryViewData sourceViewData)
    {
      targetEntity.Name = sourceViewData.Name;
      // The stereotype is resolved from the id held in the view data, so the view data's
      // StereoTypeName is not written back.
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      session.SaveOrUpdate(targetEntity);
    }

    protected override IElement CreateEntity(RiaSession session, object parentEntity)
    {
      IElement newTarget = null;
      // parent entity is IElement => create IElement
      if (parentEntity is IElement)
      {
        IElement ownerElement = (IElement)parentEntity;
        newTarget = new IElement();
        ownerElement.AddItemToOwnedElements(newTarget);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper parent is unwrapped with GetInstance and the method recurses, so a wrapped
        // IElement ends up in the first branch.
        newTarget = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // Stays null when the parent is neither an IElement nor a wrapper.
      return newTarget;
    }
  }
}
