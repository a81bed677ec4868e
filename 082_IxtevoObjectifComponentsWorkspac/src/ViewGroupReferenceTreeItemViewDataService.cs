/*
 * Maps view group reference items, each pointing to a server element with an optional position and
 * stereotype, to tree-item view data and back. CopyFromEntity flattens the referenced element, its
 * stereotype and its position into ids and display values. CopyToEntity either swaps those
 * references or edits the referenced entities in place, and guards in-place edits with an entity
 * version check. CreateEntity attaches a new item to a view group or an element.
 * LoadExtendingEntities supplies a view group's child reference items when a pattern view group's
 * GroupItems extension point is being filled.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
  public class ViewGroupReferenceTreeItemViewDataService : EntityViewDataServiceBase<ViewGroupReferenceTreeItemViewData, ViewGroupReferenceItem>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      ViewGroupReferenceTreeItemViewData resultViewData,
      object parentEntity,
      ViewGroupReferenceItem sourceEntity,
      Type? entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      // The hierarchy is computed only when the whole chain from item to stereotype exists;
      // otherwise the field keeps its prior value.
      if (sourceEntity is not null && sourceEntity.Instance is not null
        && sourceEntity.Instance.ServerElement is not null && sourceEntity.Instance.ServerElement.StereoType is not null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
      }
      if (sourceEntity is not null)
      {
        if (sourceEntity.Instance.ElementPosition is not null)
        {
          resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
          resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
        }
        if (sourceEntity.Instance.ServerElement is not null)
        {
          resultViewData.Name = sourceEntity.Instance.ServerElement.Name;
          resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
          if (sourceEntity.Instance.ServerElement.StereoType is not null)
          {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
          }
        }

        // The owning view group supplies the owner id; an item without one leaves it unset.
        if (sourceEntity.ParentViewGroup != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewGroup);
        }
      }
      else if (parentEntity is not null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      ViewGroupReferenceItem targetEntity,
      ViewGroupReferenceTreeItemViewData sourceViewData)
    {
      // Default stands for having no current position and is used only in the comparisons below.
      var currentElementPositionId = targetEntity.Instance.ElementPosition is null ? default
        : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
      // There are four cases. A null id clears the position, and an id naming another entity
      // replaces the reference. An id equal to the current one edits the current position's value
      // in place. An id for the same entity but with a different version throws a version conflict
      // instead of overwriting the other change.
      if (sourceViewData.ElementPositionId is null)
      {
        targetEntity.Instance.ElementPosition = null;
      }
      else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentElementPositionId))
      {
        targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
      }
      else if (currentElementPositionId == sourceViewData.ElementPositionId)
      {
        // The position and the item refer to the same entity here, so only the numeric position is
        // copied and saved.
        targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
        session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      // The server element follows the same four cases as the position, with the name as the value
      // edited in place.
      var currentServerElementId = targetEntity.Instance.ServerElement is null ? default
        : EntityService.GetEntityId(session, targetEntity.Instance.ServerElement);
      if (sourceViewData.ServerElementId is null)
      {
        targetEntity.Instance.ServerElement = null;
      }
      else if (!sourceViewData.ServerElementId.EqualsIgnoreVersion(currentServerElementId))
      {
        targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
      }
      else if (currentServerElementId == sourceViewData.ServerElementId)
      {
        targetEntity.Instance.ServerElement.Name = sourceViewData.Name;
        session.SaveOrUpdate(targetEntity.Instance.ServerElement);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      // Setting the stereotype to the id sent by the client, which may be null, replaces or clears
      // it on the element referenced once the element changes above are made.
      if ((targetEntity.Instance is not null) && (targetEntity.Instance.ServerElement is not null))
      {
        targetEntity.Instance.ServerElement.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      }

      // The item is saved last, after the position and element it references.
      session.SaveOrUpdate(targetEntity);
    }

    protected override ViewGroupReferenceItem? CreateEntity(RiaSession session, object parentEntity)
    {
      ViewGroupReferenceItem? entity = null;
      if (parentEntity is ViewGroup viewGroup)
      {
        // A view group parent becomes the item's ParentViewGroup, which CopyFromEntity reads back
        // as the owner.
        entity = new ViewGroupReferenceItem(session) { ParentViewGroup = viewGroup };
      }
      else if (parentEntity is IElement element)
      {
        entity = new ViewGroupReferenceItem(session);
        // An element parent is set on the wrapped instance instead; wrappers are unwrapped below,
        // and other types return null.
        entity.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }

    /// <summary>
    /// Yields nothing unless all three conditions hold. The parent view data type is matched by its
    /// full name as a string, so renaming or moving that type stops the match without a compile
    /// error. Being an iterator, it does no work until enumerated.
    /// </summary>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFilter.Filter> filter)
    {
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData" &&
        extensionPointName == "GroupItems" &&
        parentEntity is ViewGroup viewGroup)
      {
        foreach (var childViewGroupReferenceItem in GetItems(session, viewGroup.GetChildViewGroupReferenceItems(session), "ChildViewGroupReferenceItems", filter))
        {
          // Each child item is paired with the view data type the caller should build for it.
          yield return new KeyValuePair<object, Type>(childViewGroupReferenceItem, typeof(ViewGroupReferenceTreeItemViewData));
        }
      }
    }
  }
}
