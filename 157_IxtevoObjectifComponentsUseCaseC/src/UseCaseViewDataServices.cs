/*
 * Converts use-case model objects and their stored revisions into view-data objects for the
 * client, and writes edited dialog data back. One service fills a diagram node's geometry, its
 * use-case diagram and stereotype, and the id of its owning diagram, from either a live entity or
 * a revision. The other service moves the communicates relationship's cardinalities, constraints,
 * note and name both ways. It also handles the nested element view data through the view-data
 * factory and stores per-user tab positions. It builds new relationships under an actor, an
 * element or a wrapped domain object.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
  /// <summary>
  /// Read-only projection of a requirement node placed on a use-case diagram; it overrides only the
  /// two copy-from methods.
  /// </summary>
  public class RequirementUseCaseDiagramNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<RequirementUseCaseDiagramNodeSimpleViewData, RequirementUseCaseDiagramNode, RequirementUseCaseDiagramNodeRevision>
  {
    /// <summary>
    /// A null sourceEntity means a new node: only the owner is filled, taken from parentEntity, and
    /// the geometry and diagram fields keep their defaults.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, RequirementUseCaseDiagramNodeSimpleViewData resultViewData, object parentEntity, RequirementUseCaseDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        // Stereotype and diagram id are read only when the node is linked to a use-case diagram.
        // Without a stereotype, StereoTypeId and StereoTypeName stay unset while UseCaseDiagramId
        // is still filled.
        if (sourceEntity.UseCaseDiagram != null)
        {
          if (sourceEntity.UseCaseDiagram.Instance.StereoType != null)
          {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram.Instance.StereoType);
            resultViewData.StereoTypeName = sourceEntity.UseCaseDiagram.Instance.StereoType.Name;
          }
          resultViewData.UseCaseDiagramId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
        }
        // The owner is the first non-null diagram in this fixed order. For example, a node linked
        // to both a requirements diagram and a parent use-case diagram reports the requirements
        // diagram's id. If all nine are null, OwnerEntityId is left unset.
        if (sourceEntity.RequirementsDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
        else if (sourceEntity.ParentActivityDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
        else if (sourceEntity.ParentBlockDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
        else if (sourceEntity.ParentClassDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
        else if (sourceEntity.ParentGoalDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
        else if (sourceEntity.ParentInternalBlockDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
        else if (sourceEntity.ParentPackageDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
        else if (sourceEntity.ParentSystemContextDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
        else if (sourceEntity.ParentUseCaseDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
      }
      else if (parentEntity != null)
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    }

    /// <summary>
    /// Revision form of CopyFromEntity. It fills the same geometry and diagram fields but sets no
    /// OwnerEntityId, and it ignores parentEntity even when sourceEntity is null.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementUseCaseDiagramNodeSimpleViewData resultViewData, object parentEntity, RequirementUseCaseDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity == null)
        return;
      resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
      resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
      resultViewData.Width = sourceEntity.Instance.Width;
      resultViewData.X = sourceEntity.Instance.X;
      resultViewData.Y = sourceEntity.Instance.Y;
      resultViewData.Height = sourceEntity.Instance.Height;
      // A revision without a use-case diagram returns here with only the geometry filled.
      if (sourceEntity.UseCaseDiagram == null)
        return;
      if (sourceEntity.UseCaseDiagram.Instance.StereoType != null)
      {
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram.Instance.StereoType);
        resultViewData.StereoTypeName = sourceEntity.UseCaseDiagram.Instance.StereoType.Name;
      }
      resultViewData.UseCaseDiagramId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
    }
  }

  /// <summary>
  /// Dialog data for a communicates relationship. It supports reading from an entity or a revision,
  /// writing back, and creating a new relationship.
  /// </summary>
  public class UseCaseCommunicatesDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseCommunicatesDialogData, ICommunicatesRelationship, ICommunicatesRelationshipRevision>
  {
    protected override void CopyFromEntity(RiaSession session, UseCaseCommunicatesDialogData resultViewData, object parentEntity, ICommunicatesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      Math.Max(0, depth - 1);
      // Tab positions are loaded for the current database user, keyed by the view-data type. This
      // happens before the null check, so a new dialog gets them too.
      DatabaseUser databaseUser = session.GetDatabaseUser();
      resultViewData.TabPositionSettings = CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          this.GetGrandChildCounts(session, entityId);
        }
        resultViewData.ActorCardinality = sourceEntity.ActorCardinality;
        resultViewData.ActorConstraints = sourceEntity.ActorConstraints;
        resultViewData.UseCaseCardinality = sourceEntity.UseCaseCardinality;
        resultViewData.UseCaseConstraints = sourceEntity.UseCaseConstraints;
        resultViewData.Note = sourceEntity.Note;
        resultViewData.Name = sourceEntity.Name;
        // The embedded element view data comes from the factory with the same depth and filter, so
        // nested services see the same query limits.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // No relationship exists yet. The owner is taken from the parent, and the element part is
        // initialised empty by the factory instead of queried.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    /// <summary>
    /// Saves the tab layout first, then copies the scalar fields. The nested element data is
    /// applied through the factory before the single SaveOrUpdate persists the relationship.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, ICommunicatesRelationship targetEntity, UseCaseCommunicatesDialogData sourceViewData)
    {
      CoreServices.Utils.SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
      targetEntity.ActorCardinality = sourceViewData.ActorCardinality;
      targetEntity.ActorConstraints = sourceViewData.ActorConstraints;
      targetEntity.UseCaseCardinality = sourceViewData.UseCaseCardinality;
      targetEntity.UseCaseConstraints = sourceViewData.UseCaseConstraints;
      targetEntity.Note = sourceViewData.Note;
      targetEntity.Name = sourceViewData.Name;
      // A null Element leaves the relationship's element data as it was rather than clearing it.
      if (sourceViewData.Element != null)
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Builds a new relationship according to what the parent is. An actor becomes the
    /// relationship's Actor. An element receives it among its owned elements. A wrapper is
    /// unwrapped and tried again. Any other parent yields null.
    /// </summary>
    protected override ICommunicatesRelationship CreateEntity(RiaSession session, object parentEntity)
    {
      ICommunicatesRelationship communicatesRelationship = null;
      // The actor check comes before the element check, so a parent matching both only gets the
      // Actor link and is not given the relationship as an owned element.
      if (parentEntity is IActor)
      {
        IActor actor = (IActor) parentEntity;
        communicatesRelationship = new ICommunicatesRelationship();
        communicatesRelationship.Actor = actor;
      }
      else if (parentEntity is IElement)
      {
        IElement ownerElement = (IElement) parentEntity;
        communicatesRelationship = new ICommunicatesRelationship();
        ownerElement.AddItemToOwnedElements(communicatesRelationship);
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        communicatesRelationship = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      return communicatesRelationship;
    }

    /// <summary>
    /// Revision form of CopyFromEntity. It reads no tab settings and sets no owner, and when
    /// sourceEntity is null it leaves the view data untouched.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, UseCaseCommunicatesDialogData resultViewData, object parentEntity, ICommunicatesRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      Math.Max(0, depth - 1);
      if (!(sourceEntity != null))
        return;
      if (depth == 1)
      {
        EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
        this.GetGrandChildCounts(session, entityId);
      }
      resultViewData.ActorCardinality = sourceEntity.ActorCardinality;
      resultViewData.ActorConstraints = sourceEntity.ActorConstraints;
      resultViewData.UseCaseCardinality = sourceEntity.UseCaseCardinality;
      resultViewData.UseCaseConstraints = sourceEntity.UseCaseConstraints;
      resultViewData.Note = sourceEntity.Note;
      resultViewData.Name = sourceEntity.Name;
      // This factory overload takes no entity type, unlike the live-entity path, which passes
      // entityType through.
      resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
    }
  }
}
