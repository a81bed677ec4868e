/*
 * Reads and writes a DatabaseUser's backstage settings through dialog view data. Reading sets the
 * owner id and nests BackstageContentSettingsViewData, queried for the user itself one level
 * shallower. That service sees a DatabaseUser source and so fills in user-specific values. Writing
 * passes the nested settings to BackstageSettingsService and then saves the user. Creation
 * attaches a new DatabaseUser under an owning IElement.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class UserBackstageSettingsDialogDataService : EntityViewDataServiceBase<UserBackstageSettingsDialogData, DatabaseUser>
  {
    protected override void CopyFromEntity(RiaSession session, UserBackstageSettingsDialogData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      object anchestor = null;

      // The user itself is the source for the nested settings; when it is null, the nested
      // settings are not queried at all.
      anchestor = sourceEntity;
      // IElement
      if (sourceEntity != null)
      {
        // get child counts
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, ownerId);
        }

        // get reverse association
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }

      if (anchestor != null)
      {
        // childDepth is depth minus one, clamped at zero, so depth 1 requests the nested settings
        // at depth 0.
        resultViewData.BackstageContentSettings = ViewDataServiceFactory.QueryViewData<BackstageContentSettingsViewData>(session, anchestor, childDepth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, UserBackstageSettingsDialogData sourceViewData)
    {
      // The nested settings must be filled in before saving, since they are the only part of the
      // dialog data this method writes back to the user.
      BackstageSettingsService.UpdateBackstageContentUserSettings(session, targetEntity, sourceViewData.BackstageContentSettings);
      // save target entity
      session.SaveOrUpdate(targetEntity);
    }

    protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
    {
      DatabaseUser newTarget = null;
      // parent entity is IElement => create IElement
      if (parentEntity is IElement)
      {
        IElement ownerElement = (IElement)parentEntity;
        newTarget = new DatabaseUser();
        ownerElement.AddItemToOwnedElements(newTarget);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapped parent is unwrapped and handled recursively; any other parent that is not an
        // IElement yields null.
        newTarget = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newTarget;
    }
  }
}
