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
  /// Handles conversion for the UseCaseExtendsLinkDialogData type.<br/>
  /// Converts between UseCaseExtendsLinkDialogData and UseCaseExtendsLink objects.
  /// </summary>
  public class UseCaseExtendsLinkDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseExtendsLinkDialogData, UseCaseExtendsLink, UseCaseExtendsLinkRevision>
  {
    #region EntityViewDataServiceBase Implementation


    /// <inheritdoc/>
    protected override void CopyFromEntity(
      RiaSession session,
      UseCaseExtendsLinkDialogData resultViewData,
      object parentEntity,
      UseCaseExtendsLink sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Depth counts the levels still to generate; the child gets one less and never goes below
      // zero. For example, depth 3 gives the child 2, and depth 0 gives the child 0.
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
        // Only at depth 1 is the child the last level to be generated, so only there are
        // grandchild counts needed to decide whether the child node appears.
        if (depth == 1)
        {
          var entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, entityId);
        }

        if (sourceEntity.ExtendsRelationship != null)
        {
          // The relationship is only attached to the dialog data when the link has one; otherwise
          // SemanticElement stays as the caller provided it.
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseExtendsDialogData>(session, sourceEntity.ExtendsRelationship, childDepth, filter, grandChildCounts);
        }

        if (sourceEntity.UseCaseDiagram != null)
        {
          // A link that sits on a diagram uses the diagram as its owner. The early return skips
          // the new-entity branch below.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);

          return;
        }
      }
      else
      {
        if (parentEntity != null)
        {
          // When there is no source entity, the dialog is for a link not yet created, so the owner
          // comes from the parent the caller passed in.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // A new link starts with a freshly initialised relationship under the same parent, one
        // level shallower.
        resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseExtendsDialogData>(session, defaultParentEntity, childDepth, filter);
      }
    }

    /// <inheritdoc/>
    protected override void CopyToEntity(
      RiaSession session,
      UseCaseExtendsLink targetEntity,
      UseCaseExtendsLinkDialogData sourceViewData)
    {
      // A null semantic element clears the relationship on the link. The relationship entity
      // itself is not deleted here.
      if (sourceViewData.SemanticElement == null)
      {
        targetEntity.ExtendsRelationship = null;        
      }
      else if (sourceViewData.SemanticElement.IsTransient)
      {
        // A transient element has no stored entity yet. It is inserted first so that the new id
        // can be resolved to the entity that the link will reference.
        EntityId newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
        targetEntity.ExtendsRelationship = EntityService.QueryEntity<IExtendsRelationship>(session, newId);
      }
      else
      {
        // The link is repointed only when it has no relationship or refers to a different one, so
        // an unchanged reference is not queried again.
        if (targetEntity.ExtendsRelationship == null ||
            sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ExtendsRelationship))
        {
          targetEntity.ExtendsRelationship = EntityService.QueryEntity<IExtendsRelationship>(session, sourceViewData.SemanticElement.EntityId);
        }

        // The dialog's changes are written into the referenced relationship whether or not the
        // reference changed.
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
      }

      // The link is saved last, after the relationship it points to has been inserted or updated.
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc/>
    protected override UseCaseExtendsLink CreateEntity(RiaSession session, object parentEntity)
    {
      // Stays null when the parent is neither a diagram, an element, nor a wrapper; callers
      // receive null in that case.
      UseCaseExtendsLink newEntity = null;

      // create the entity within its owner 
      if (parentEntity is UseCaseDiagram)
      {
        var diagram = (UseCaseDiagram)parentEntity;
        newEntity = new UseCaseExtendsLink(session);
        newEntity.UseCaseDiagram = diagram;
      }
      else if (parentEntity is IElement)
      {
        var parentElement = (IElement)parentEntity;
        newEntity = new UseCaseExtendsLink(session);
        // An element parent owns the link through the wrapped instance rather than through a
        // diagram.
        newEntity.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the call recurses on the inner instance, which then has to
        // match one of the cases above.
        newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return newEntity;
    }
    #endregion
    #region EntityAndRevisionViewDataServiceBase Implementation

    /// <inheritdoc/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      UseCaseExtendsLinkDialogData resultViewData,
      object parentEntity,
      UseCaseExtendsLinkRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // A revision is read-only history, so there is no owner or new-entity branch. Only the
      // relationship is copied.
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

        // With no relationship in the revision, SemanticElement is left untouched.
        if (sourceEntity.ExtendsRelationship != null)
        {
          resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseExtendsDialogData>(session, sourceEntity.ExtendsRelationship, childDepth, filter, grandChildCounts);
        }
      }
    }

    #endregion
  }
}
