/*
 * Builds and saves the dialog data for a RequirementDependsLink, the diagram link that points at a
 * DependsReqRship. Reading nests a RequirementDependsDialogData one depth level lower, so the
 * relationship's own service fills it in. The owner is the requirements diagram or the block
 * diagram that holds the link. Writing either clears, inserts or re-points the relationship before
 * saving the link. New links are attached to a requirements diagram, a block diagram, an element
 * or an unwrapped wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
  public class
    RequirementDependsLinkDialogDataService : EntityViewDataServiceBase<RequirementDependsLinkDialogData,
      RequirementDependsLink>
  {
    protected override void CopyFromEntity(RiaSession session, RequirementDependsLinkDialogData resultViewData,
      object parentEntity, RequirementDependsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // The nested relationship data is one level shallower, clamped at zero: depth 1 gives 0, and
      // depth 0 also stays 0 instead of becoming -1.
      int newdepth = Math.Max(0, depth - 1);
      // With no source entity, the nested dialog data is initialised against the same parent that
      // this link is created under.
      object filterContextEntity = parentEntity;
      if (sourceEntity?.DependsReqRship != null)
      {
        RiaContextService.GetElementContext<object>(session,
          EntityService.GetEntityId(session, sourceEntity.DependsReqRship));
      }

      if (sourceEntity != null)
      {
        // Stays null unless depth is 1, so deeper queries pass no counts to the nested query.
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId lineEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, lineEntityId);
        }

        if (sourceEntity.DependsReqRship != null)
        {
          resultViewData.SemanticElement =
            ViewDataServiceFactory.QueryViewData<RequirementDependsDialogData>(session, sourceEntity.DependsReqRship, newdepth, filter,
              grandChildCounts);
        }

        // A requirements diagram owner takes precedence over a block diagram; with neither,
        // OwnerEntityId is left unset.
        if (sourceEntity.RequirementsDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
        else if (sourceEntity.BlockDiagram != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
      }
      else
      {
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        resultViewData.SemanticElement =
          ViewDataServiceFactory.InitViewData<RequirementDependsDialogData>(session, filterContextEntity, newdepth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, RequirementDependsLink targetEntity,
      RequirementDependsLinkDialogData sourceViewData)
    {
      // Three cases: a null SemanticElement detaches the relationship, a transient one is inserted
      // first and the new entity is linked, and an existing one is re-pointed if needed and then
      // updated.
      if (sourceViewData.SemanticElement == null)
      {
        targetEntity.DependsReqRship = null;
      }
      else if (sourceViewData.SemanticElement.IsTransient)
      {
        var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
        // The id returned by the insert is used to load the new relationship, so the link refers
        // to the stored entity.
        targetEntity.DependsReqRship = EntityService.QueryEntity<DependsReqRship>(session, entityId);
      }
      else
      {
        // The link is re-pointed only when it has no relationship yet or its current one has a
        // different id from the view data.
        if (targetEntity.DependsReqRship == null ||
            sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.DependsReqRship))
        {
          targetEntity.DependsReqRship =
            EntityService.QueryEntity<DependsReqRship>(session, sourceViewData.SemanticElement.EntityId);
        }

        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
      }

      // The link is saved after the relationship has been inserted or updated.
      session.SaveOrUpdate(targetEntity);
    }

    protected override RequirementDependsLink CreateEntity(RiaSession session, object parentEntity)
    {
      if (parentEntity is RequirementsDiagram requirementsDiagram)
      {
        var entity = new RequirementDependsLink(session);
        entity.RequirementsDiagram = requirementsDiagram;
        return entity;
      }

      // A block diagram is recognised by its full type name string, not a type reference, and is
      // attached through SetOwnerWrapper. This check comes before the IElement and wrapper
      // branches, so a block diagram always takes this path.
      if (parentEntity?.GetType().FullName == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
      {
        var entity = new RequirementDependsLink(session);
        entity.SetOwnerWrapper((AbstractDomainEntityWrapper)parentEntity);
        return entity;
      }

      if (parentEntity is IElement element)
      {
        var entity = new RequirementDependsLink(session);
        entity.Instance.Parent = element;
        return entity;
      }

      // Any other wrapper is unwrapped with GetInstance and retried. The parent must be non-null
      // here. Returns null if no case matches.
      if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return null;
    }
  }
}
