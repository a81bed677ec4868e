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
  /// Handles conversion for the UseCaseIncludesLinkDialogData type.<br/>
  /// Converts between UseCaseIncludesLinkDialogData and UseCaseIncludesLink objects.
  /// </summary>
  public class UseCaseIncludesLinkDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseIncludesLinkDialogData, UseCaseIncludesLink, UseCaseIncludesLinkRevision>
  {
    #region EntityViewDataServiceBase Implementation


    /// <inheritdoc/>
    protected override void CopyFromEntity(
      RiaSession session,
      UseCaseIncludesLinkDialogData resultViewData,
      object parentEntity,
      UseCaseIncludesLink sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // The child gets one level less than this node and never goes below zero. For example, depth
      // 3 gives the child 2, and depth 0 gives the child 0.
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
        // Grandchild counts are only fetched when the child is the last generated level. That is
        // when they decide whether the child's node should exist.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        if (sourceEntity.IncludesRelationship != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseIncludesDialogData>(session, sourceEntity.IncludesRelationship, childDepth, filter, grandChildCounts);
        }

        if (sourceEntity.UseCaseDiagram != null)
        {
          // A link that sits on a diagram uses the diagram as its owner. Returning here skips the
          // new-entity branch.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);

          return;
        }
      }
      else
      {
        if (parentEntity != null)
        {
          // With no source entity, the dialog is for a new link, and its owner is the parent given
          // by the caller.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // A new link starts with an initialised includes relationship built under the same parent.
        resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseIncludesDialogData>(session, defaultParentEntity, childDepth, filter);
      }
    }

    /// <inheritdoc/>
    protected override void CopyToEntity(
      RiaSession session,
      UseCaseIncludesLink targetEntity,
      UseCaseIncludesLinkDialogData sourceViewData)
    {
      // This is an optimistic concurrency check. If the stored version differs from the one the
      // dialog was loaded with, someone else changed the link. The edit is rejected before
      // anything is written.
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      if (sourceViewData.SemanticElement == null)
      {
        // A null element detaches the relationship from the link. It does not delete the
        // relationship.
        targetEntity.IncludesRelationship = null;        
      }
      else if (sourceViewData.SemanticElement.IsTransient)
      {
        // A transient relationship is inserted first, and its new id is resolved to the entity
        // that the link will reference.
        EntityId newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
        targetEntity.IncludesRelationship = EntityService.QueryEntity<IUsesRelationship>(session, newId);
      }
      else
      {
        // The link is repointed only when the dialog names a different or a first relationship.
        if (targetEntity.IncludesRelationship == null ||
            sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.IncludesRelationship))
        {
          targetEntity.IncludesRelationship = EntityService.QueryEntity<IUsesRelationship>(session, sourceViewData.SemanticElement.EntityId);
        }

        // The dialog's edits are applied to the referenced relationship in every non-transient
        // case.
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
      }

      // The link is saved after the relationship, so it references stored data.
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override UseCaseIncludesLink CreateEntity(RiaSession session, object parentEntity)
    {
      // Remains null for a parent that is not a diagram, an element or a wrapper.
      UseCaseIncludesLink newEntity = null;

      // create the entity within its owner 
      if (parentEntity is UseCaseDiagram)
      {
        var diagram = (UseCaseDiagram)parentEntity;
        newEntity = new UseCaseIncludesLink(session);
        newEntity.UseCaseDiagram = diagram;
      }
      else if (parentEntity is IElement)
      {
        var parentElement = (IElement)parentEntity;
        newEntity = new UseCaseIncludesLink(session);
        newEntity.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the call is retried with the wrapped instance.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newEntity;
    }
    #endregion
    #region EntityAndRevisionViewDataServiceBase Implementation

    /// <inheritdoc/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      UseCaseIncludesLinkDialogData resultViewData,
      object parentEntity,
      UseCaseIncludesLinkRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // For a past revision, only the relationship is read. There is no owner and no
      // initialisation for a missing source.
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

        // When the revision has no relationship, SemanticElement keeps whatever value it already
        // had.
        if (sourceEntity.IncludesRelationship != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseIncludesDialogData>(session, sourceEntity.IncludesRelationship, childDepth, filter, grandChildCounts);
        }
      }
    }

    #endregion
  }
}
