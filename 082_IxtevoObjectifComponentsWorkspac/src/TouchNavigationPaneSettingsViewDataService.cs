/*
 * Maps a user's touch navigation pane settings, namely the pinned flag, between entity and view
 * data. The settings' database user is reported as the owner. New settings are created under
 * either a database user or an element, and wrapped parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
  public class TouchNavigationPaneSettingsViewDataService : EntityViewDataServiceBase<TouchNavigationPaneSettingsViewData, TouchNavigationPaneSettings>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      TouchNavigationPaneSettingsViewData resultViewData,
      object parentEntity,
      TouchNavigationPaneSettings sourceEntity,
      Type? entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      if (sourceEntity is not null)
      {
        resultViewData.IsPinned = sourceEntity.IsPinned;
        if (sourceEntity.DatabaseUser != null)
        {
          // With no database user, the owner id is not set.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
        }
      }
      else if (parentEntity is not null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      TouchNavigationPaneSettings targetEntity,
      TouchNavigationPaneSettingsViewData sourceViewData)
    {
      targetEntity.IsPinned = sourceViewData.IsPinned;
      session.SaveOrUpdate(targetEntity);
    }

    protected override TouchNavigationPaneSettings? CreateEntity(RiaSession session, object parentEntity)
    {
      TouchNavigationPaneSettings? entity = null;
      // Parent types are tested in order, so a parent matching DatabaseUser never reaches the
      // IElement branch.
      if (parentEntity is DatabaseUser databaseUser)
      {
        entity = new TouchNavigationPaneSettings(session) { DatabaseUser = databaseUser };
      }
      else if (parentEntity is IElement element)
      {
        entity = new TouchNavigationPaneSettings(session);
        // An element parent is set on the wrapped instance rather than through a property of the
        // settings object.
        entity.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Wrapped parents are unwrapped and matched again; unmatched types return null.
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}
