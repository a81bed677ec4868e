using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
  /// <summary>
  /// Handles conversion for the UseCaseGeneralizationLinkDialogData type.<br/>
  /// Converts between UseCaseGeneralizationLinkDialogData and UseCaseGeneralizationLink objects.
  /// </summary>
  public class UseCaseGeneralizationLinkDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseGeneralizationLinkDialogData, UseCaseGeneralizationLink, UseCaseGeneralizationLinkRevision>
  {
    #region EntityViewDataServiceBase Implementation


    /// <inheritdoc/>
    protected override void CopyFromEntity(
      RiaSession session,
      UseCaseGeneralizationLinkDialogData resultViewData,
      object parentEntity,
      UseCaseGeneralizationLink sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // The child level is one below this one and is clamped at zero. For example, depth 2 gives
      // the child 1, and depth 0 gives the child 0.
      var childDepth = Math.Max(0, depth - 1);

      object defaultParentEntity = parentEntity;

      if (sourceEntity != null)
      {
        // If there are missing child entities, i. e. the depth was exceeded in the process of
        // generation the data tree, we still need to find out, whether a view data node should
        // be generated for the child entity. This is required at least for DropDownListBoxes,
        // because for these boxes the generated view data is used to determine, which entities
        // should be selectable to the user.
        // Therefore retrieve grand child counts for view data nodes, which would be leaf nodes
        // otherwise.
        GrandChildCounts grandChildCounts = null;
        // At depth 1 the child becomes a leaf, so grandchild counts are needed to tell whether a
        // node should still be generated for it, as the dropdown selection requires.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        if (sourceEntity.UseCaseGeneralization != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseGeneralizationDialogData>(session, sourceEntity.UseCaseGeneralization, childDepth, filter, grandChildCounts);
        }

        if (sourceEntity.UseCaseDiagram != null)
        {
          // When the link belongs to a diagram, the diagram is reported as its owner. The return
          // then ends the method, because the new-entity branch does not apply.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);

          return;
        }
      }
      else
      {
        if (parentEntity != null)
        {
          // There is no source entity, so this is a link being created. Its owner is the parent
          // passed in, if there is one.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // A new link gets a freshly initialised generalization under the same parent.
        resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseGeneralizationDialogData>(session, defaultParentEntity, childDepth, filter);
      }
    }

    /// <inheritdoc/>
    protected override void CopyToEntity(
      RiaSession session,
      UseCaseGeneralizationLink targetEntity,
      UseCaseGeneralizationLinkDialogData sourceViewData)
    {
      // The edit is rejected when the link's stored version no longer matches the version the
      // dialog was read with, meaning another user saved in between. The check runs before any
      // change is made.
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      if (sourceViewData.SemanticElement == null)
      {
        // Clearing the element only unlinks the generalization. It does not remove it.
        targetEntity.UseCaseGeneralization = null;        
      }
      else if (sourceViewData.SemanticElement.IsTransient)
      {
        // A transient generalization is stored first, and its new id is looked up so that the link
        // can reference the stored entity.
        EntityId newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
        targetEntity.UseCaseGeneralization = EntityService.QueryEntity<IUseCaseGeneralization>(session, newId);
      }
      else
      {
        // The reference is replaced only when it is missing or points to a different
        // generalization, so an unchanged reference is not queried again.
        if (targetEntity.UseCaseGeneralization == null ||
            sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.UseCaseGeneralization))
        {
          targetEntity.UseCaseGeneralization = EntityService.QueryEntity<IUseCaseGeneralization>(session, sourceViewData.SemanticElement.EntityId);
        }

        // The dialog's edits go into the referenced generalization whether or not the reference
        // changed.
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
      }

      // The link is saved only after its generalization has been inserted or updated.
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override UseCaseGeneralizationLink CreateEntity(RiaSession session, object parentEntity)
    {
      // The result is null when the parent matches none of the three cases.
      UseCaseGeneralizationLink newEntity = null;

      // create the entity within its owner 
      if (parentEntity is UseCaseDiagram)
      {
        var diagram = (UseCaseDiagram)parentEntity;
        newEntity = new UseCaseGeneralizationLink(session);
        newEntity.UseCaseDiagram = diagram;
      }
      else if (parentEntity is IElement)
      {
        var parentElement = (IElement)parentEntity;
        newEntity = new UseCaseGeneralizationLink(session);
        // An element parent owns the new link through the underlying instance.
        newEntity.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper parent is unwrapped and handled recursively as its inner instance.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newEntity;
    }
    #endregion
    #region EntityAndRevisionViewDataServiceBase Implementation

    /// <inheritdoc/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      UseCaseGeneralizationLinkDialogData resultViewData,
      object parentEntity,
      UseCaseGeneralizationLinkRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Revisions are history only, so only the generalization is read, one level shallower and
      // never below zero.
      var childDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        // If there are missing child entities, i. e. the depth was exceeded in the process of
        // generation the data tree, we still need to find out, whether a view data node should
        // be generated for the child entity. This is required at least for DropDownListBoxes,
        // because for these boxes the generated view data is used to determine, which entities
        // should be selectable to the user.
        // Therefore retrieve grand child counts for view data nodes, which would be leaf nodes
        // otherwise.
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        // When the revision holds no generalization, SemanticElement is left unchanged.
        if (sourceEntity.UseCaseGeneralization != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseGeneralizationDialogData>(session, sourceEntity.UseCaseGeneralization, childDepth, filter, grandChildCounts);
        }
      }
    }

    #endregion
  }
}
