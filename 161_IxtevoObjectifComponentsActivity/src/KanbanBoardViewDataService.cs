/*
 * Maps a Kanban board to its basic view data, creates new boards under a package or an element,
 * and supplies boards as extra children of the system package view. Reading fills the stereotype
 * hierarchy, the name, the instance's stereotype and the owning package. Writing copies only the
 * name back and saves.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class KanbanBoardViewDataService : EntityViewDataServiceBase<KanbanBoardViewData, KanbanBoard>
  {
    protected override void CopyFromEntity(RiaSession session, KanbanBoardViewData resultViewData, object parentEntity, KanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // The hierarchy comes from the board's own stereotype, while the id and name below come from
      // its instance's stereotype, so the two are checked separately.
      if (sourceEntity != null && sourceEntity.StereoType != null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
      }

      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;

        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if (sourceEntity.Package != null)
        {
          resultViewData.OwnerEntityId = GetEntityId(session, sourceEntity.Package);
        }
      }
      else if (parentEntity != null)
      {
        // With no board yet, the parent that the new board will be created under is reported as
        // the owner.
        resultViewData.OwnerEntityId = GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, KanbanBoard targetEntity, KanbanBoardViewData sourceViewData)
    {
      targetEntity.Instance.Name = sourceViewData.Name;

      session.SaveOrUpdate(targetEntity);
    }

    protected override KanbanBoard CreateEntity(RiaSession session, object parentEntity)
    {
      KanbanBoard entity = null;

      // Parents are checked in this order: package, element, then a domain entity wrapper, which
      // is unwrapped and passed back through this method. Any other parent gives null.
      if (parentEntity is IPackage package)
      {
        entity = new KanbanBoard(session)
        {
          Package = package
        };
      }
      else if (parentEntity is IElement parentElement)
      {
        entity = new KanbanBoard(session)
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
    /// This extension hook contributes items for a given parent view data type and extension point,
    /// and it yields nothing unless all three conditions below match.
    /// </summary>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
    {
      // The parent type is compared by full name, so boards are added only for the
      // AdditionalChildren point of SystemPackageViewData with a package entity.
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage package)
      {
        // Each board returned for the package is paired with KanbanBoardViewData so the caller
        // knows which view data to build for it.
        foreach (object item in GetItems<KanbanBoard>(session, package.GetKanbanBoards(session), "KanbanBoards", filter))
          yield return new KeyValuePair<object, Type>(item, typeof(KanbanBoardViewData));
      }
    }
  }
}
