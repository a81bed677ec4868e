/*
 * Maps Kanban board instance settings between the entity and its view data, and creates new
 * settings under a user or an element. Reading copies the view id, the associated-requirements
 * flag and the sorting kind, taking the owner from the settings' user or, when there are no
 * settings, from the parent. Writing fills a default name and a global stereotype when they are
 * missing, copies the same three fields back and saves through the session.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class KanabanBoardInstanceSettingViewDataService : EntityViewDataServiceBase<KanabanBoardInstanceSettingViewData, KanbanBoardInstanceSettings>
  {
    protected override void CopyFromEntity(RiaSession session, KanabanBoardInstanceSettingViewData resultViewData, object parentEntity, KanbanBoardInstanceSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // This runs before the null check, so view data built for a settings entity that doesn't
      // exist yet still gets the enum's default sorting kind; the raw number is copied into
      // SortingKind below.
      resultViewData.SortingKindAsEnum = sourceEntity != null ? (KanbanBoardRequirementsSortingKind)sourceEntity.SortingKind : default;

      if (sourceEntity != null)
      {
        resultViewData.ViewUuid = sourceEntity.ViewUuid;
        resultViewData.OnlyShowAssociatedRequirements = sourceEntity.OnlyShowAssociatedRequirements;
        resultViewData.SortingKind = sourceEntity.SortingKind;

        if (sourceEntity.User != null)
        {
          resultViewData.OwnerEntityId = GetEntityId(session, sourceEntity.User);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, KanbanBoardInstanceSettings targetEntity, KanabanBoardInstanceSettingViewData sourceViewData)
    {
      // A new entity may have no name or stereotype yet, and both are filled only when null, so an
      // existing entity keeps its values.
      if (targetEntity.Name == null)
      {
        targetEntity.Name = string.Empty;
      }

      if (targetEntity.StereoType == null)
      {
        targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(KanbanBoardInstanceSettings));
      }

      targetEntity.ViewUuid = sourceViewData.ViewUuid;
      targetEntity.OnlyShowAssociatedRequirements = sourceViewData.OnlyShowAssociatedRequirements;
      targetEntity.SortingKind = sourceViewData.SortingKind;

      session.SaveOrUpdate(targetEntity);
    }

    protected override KanbanBoardInstanceSettings CreateEntity(RiaSession session, object parentEntity)
    {
      KanbanBoardInstanceSettings entity = null;

      // A user parent makes the settings belong to that user, and an element parent becomes the
      // instance's parent. A wrapper is unwrapped and passed through this method again, and any
      // other parent yields null.
      if (parentEntity is User user)
      {
        entity = new KanbanBoardInstanceSettings(session)
        {
          User = user
        };
      }
      else if (parentEntity is IElement parentElement)
      {
        entity = new KanbanBoardInstanceSettings(session)
        {
          Instance =
          {
            Parent = parentElement
          }
        };
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }

    /// <summary>
    /// Returns true for this service, so the base class's handling keyed on this flag applies when
    /// these settings are saved.
    /// </summary>
    protected override bool IgnoreVersionConflicts => true;
  }
}
