/*
 * Builds and saves the dialog data for a DependsReqRship, a dependency relationship whose name
 * lives on its Instance and whose owner is a parent requirement. CopyFromEntity reads tab-position
 * settings and, for an existing entity, the name, note, owner and nested ElementViewData; for a
 * new one it sets only the owner and an initialised ElementViewData. CopyToEntity does the reverse
 * and then saves the entity. CreateEntity picks how to attach a new relationship from the type of
 * the parent it is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
  public class
    RequirementDependsDialogDataService : EntityViewDataServiceBase<RequirementDependsDialogData, DependsReqRship>
  {
    protected override void CopyFromEntity(RiaSession session, RequirementDependsDialogData resultViewData,
      object parentEntity, DependsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Tab settings are loaded for the current database user and this view data type on every
      // call, even when there is no source entity.
      var databaseUser = session.GetDatabaseUser();
      resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(
        session,
        databaseUser,
        resultViewData.GetType());

      if (sourceEntity != null)
      {
        // Grand-child counts are only requested for the top level of a query (depth 1).
        if (depth == 1)
        {
          EntityId lineEntityId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, lineEntityId);
        }

        resultViewData.Name = sourceEntity.Instance.Name;
        resultViewData.Note = sourceEntity.Note;
        // The nested ElementViewData for the relationship's Instance is queried with the same
        // depth and filter as this dialog.
        resultViewData.Element =
          ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
        if (sourceEntity.ParentRequirement != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
      }
      else
      {
        // With no entity yet, the owner comes from the parent the dialog was opened for, and
        // Element starts as freshly initialised view data.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        resultViewData.Element =
          ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, DependsReqRship targetEntity,
      RequirementDependsDialogData sourceViewData)
    {
      // Tab settings are persisted before the entity fields are copied, so they are stored
      // whatever the entity update does.
      SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
      targetEntity.Instance.Name = sourceViewData.Name;
      targetEntity.Note = sourceViewData.Note;
      // A null Element leaves the Instance's element data untouched.
      if (sourceViewData.Element != null)
        ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);

      session.SaveOrUpdate(targetEntity);
    }

    protected override DependsReqRship CreateEntity(RiaSession session, object parentEntity)
    {
      // Checks run in order and the first match wins; a Requirement becomes ParentRequirement,
      // while any other IElement becomes the Instance's parent.
      if (parentEntity is Requirement requirement)
      {
        var entity = new DependsReqRship(session);
        entity.ParentRequirement = requirement;
        return entity;
      }

      if (parentEntity is IElement element)
      {
        var entity = new DependsReqRship(session);
        entity.Instance.Parent = element;
        return entity;
      }

      // A wrapper is unwrapped with GetInstance and handled again, so a wrapped Requirement or
      // IElement gets the same treatment. The parent must not be null when this line is reached.
      // Returns null if nothing matches.
      if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return null;
    }
  }
}
