/*
 * Maps requirement relationship entities, and their stored revisions, to and from the view data
 * shown in requirement dialogs. Each of the three services overrides the same base hooks.
 * CopyFromEntity and CopyFromEntityRevision fill view data from a stored relationship.
 * CreateEntity builds a new relationship under a parent object, and CopyToEntity writes edited
 * view data back and saves it through the session. Two services map DerivedReqRship from opposite
 * ends, and both load the linked requirement as nested view data through ViewDataServiceFactory,
 * one depth level lower.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
  /// <summary>
  /// Handles SatisfiesReqRship, which links an element to a server element, and exposes ids and
  /// names in flat form rather than as nested view data.
  /// </summary>
  public class RequirementDialogSatisfiedByViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogSatisfiedByViewData, SatisfiesReqRship, SatisfiesReqRshipRevision>
  {

    /// <summary>
    /// A missing relationship fills only OwnerEntityId from parentEntity, so a new dialog still
    /// knows its owner.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, RequirementDialogSatisfiedByViewData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (sourceEntity.Element != null)
        {
          // The stereotype hierarchy is filled only when the element and its stereotype both
          // exist; otherwise ElementStereotypeHierarchy keeps its prior value.
          if (sourceEntity.Element.StereoType != null)
          {
            resultViewData.ElementStereotypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
          }
        }
      }
      if (sourceEntity != null)
      {
        if (sourceEntity.Element != null)
        {
          resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
          resultViewData.ElementName = sourceEntity.Element.Name;
          if (sourceEntity.Element.StereoType != null)
          {
            resultViewData.ElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
            resultViewData.ElementStereoTypeName = sourceEntity.Element.StereoType.Name;
          }
        }
        // Stereotype and server element are read from Instance, not from the relationship itself,
        // unlike Element and ParentElement.
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
        }
        if (sourceEntity.Instance.ServerElement != null)
        {
          resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
        }
        if (sourceEntity.ParentElement != null)
        {
          // The owner of this relationship is its ParentElement.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
    /// <summary>
    /// Both links are replaced from the ids held in the view data before the entity is saved with
    /// SaveOrUpdate.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, SatisfiesReqRship targetEntity, RequirementDialogSatisfiedByViewData sourceViewData)
    {
      targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
      targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
      session.SaveOrUpdate(targetEntity);
    }
    /// <summary>
    /// Builds the entity through the two-argument overload, then gives it an empty name and the
    /// global stereotype registered for SatisfiesReqRship.
    /// </summary>
    protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogSatisfiedByViewData sourceViewData)
    {
      SatisfiesReqRship result = CreateEntity(session, parentEntity);
      result.Name = string.Empty;
      result.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(SatisfiesReqRship));
      return result;
    }
    protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogSatisfiedByViewData sourceViewData, Object parentViewDataContextEntity)
    {
      // When no server element was chosen and the dialog's context is a Requirement, that
      // requirement's id becomes the default. This runs before the base call so the base creation
      // sees the filled id.
      if (sourceViewData.ServerElementId == null && parentViewDataContextEntity != null && parentViewDataContextEntity is Requirement)
      {
        sourceViewData.ServerElementId = EntityService.GetEntityId(session, parentViewDataContextEntity);
      }
      return base.CreateEntity(session, parentEntity, sourceViewData, parentViewDataContextEntity);
    }
    /// <summary>
    /// A parent that is an IElement gets a new relationship with ParentElement set. A wrapper is
    /// unwrapped and checked again, and any other type yields null. A null parent fails the
    /// IElement test and then reaches parentEntity.GetType(), which throws.
    /// </summary>
    protected override SatisfiesReqRship CreateEntity(RiaSession session, object parentEntity)
    {
      SatisfiesReqRship entity = null;
      if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        entity = new SatisfiesReqRship(session);
        entity.ParentElement = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Recurses on the wrapped instance, so nested wrappers are peeled off one level per call.
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return entity;
    }
    /// <summary>
    /// Mirrors CopyFromEntity for a revision, but sets no owner id and has no fallback when the
    /// revision is null.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogSatisfiedByViewData resultViewData, object parentEntity, SatisfiesReqRshipRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (sourceEntity.Element != null)
        {
          if (sourceEntity.Element.StereoType != null)
          {
            resultViewData.ElementStereotypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
          }
        }
      }
      if (sourceEntity != null)
      {
        if (sourceEntity.Element != null)
        {
          resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
          resultViewData.ElementName = sourceEntity.Element.Name;
          if (sourceEntity.Element.StereoType != null)
          {
            resultViewData.ElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
            resultViewData.ElementStereoTypeName = sourceEntity.Element.StereoType.Name;
          }
        }
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
        }
        if (sourceEntity.Instance.ServerElement != null)
        {
          resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
        }
      }
    }
  }

  /// <summary>
  /// Shows a DerivedReqRship from its owning side. The dialog exposes the TargetRequirement as
  /// nested requirement view data, and the owner is the relationship's Parent.
  /// </summary>
  public class RequirementDialogDerivedFromViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogDerivedFromViewData, DerivedReqRship, DerivedReqRshipRevision>
  {

    protected override void CopyFromEntity(RiaSession session, RequirementDialogDerivedFromViewData resultViewData, object parentEntity, DerivedReqRship sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
    {
      // Nested data is loaded one level shallower and never below zero. For example, depth 2 gives
      // 1, and depth 0 gives 0 rather than -1.
      int childDepth = Math.Max(0, depth - 1);
      object instanceParent = parentEntity;

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1, keyed by the relationship's own id. At
        // any other depth, null is passed on.
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, parentId);
        }
        if (sourceEntity.TargetRequirement != null)
        {
          resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.TargetRequirement, childDepth, filter, grandChildCounts);
        }
        if (sourceEntity.Parent != null)
        {
          // Only this live-entity path sets the owner; the revision path below does not.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // With no relationship yet, an empty requirement view data is initialised under the
        // parent, so the dialog has a target to fill in.
        resultViewData.TargetRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, instanceParent, childDepth, filter);
      }
    }
    /// <summary>
    /// A null target clears the link. A transient target is inserted first and then loaded by the
    /// id the insert returns. An existing target is re-linked only when its id differs, and is then
    /// updated, so edits to the requirement's own fields are saved as well.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, DerivedReqRship targetEntity, RequirementDialogDerivedFromViewData sourceViewData)
    {
      if (sourceViewData.TargetRequirement == null)
      {
        targetEntity.TargetRequirement = null;
      }
      else if (sourceViewData.TargetRequirement.IsTransient)
      {
        EntityId viewDataEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TargetRequirement);
        targetEntity.TargetRequirement = EntityService.QueryEntity<Requirement>(session, viewDataEntityId);
      }
      else
      {
        // Compares ids rather than objects, so an unchanged target is not queried again.
        if (targetEntity.TargetRequirement == null || sourceViewData.TargetRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.TargetRequirement))
        {
          targetEntity.TargetRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.TargetRequirement.EntityId);
        }
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TargetRequirement);
      }
      // Saved after the target has been resolved, so the stored relationship points at the
      // inserted or updated requirement.
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// SourceRequirement is copied from Parent, so the requirement that owns a new relationship is
    /// also its source.
    /// </summary>
    protected override DerivedReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogDerivedFromViewData sourceViewData)
    {
      DerivedReqRship result = CreateEntity(session, parentEntity);
      result.Name = string.Empty;
      result.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(DerivedReqRship));
      result.SourceRequirement = result.Parent;
      return result;
    }

    /// <summary>
    /// Requirement is tested before IElement, so a Requirement parent always sets Parent, even if
    /// it also matched IElement. Other elements set Instance.Parent instead, and wrappers are
    /// unwrapped recursively.
    /// </summary>
    protected override DerivedReqRship CreateEntity(RiaSession session, object parentEntity)
    {
      DerivedReqRship entity = null;
      if (parentEntity is Requirement)
      {
        Requirement parentEntityRequirement = (Requirement)parentEntity;
        entity = new DerivedReqRship(session);
        entity.Parent = parentEntityRequirement;
      }
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        entity = new DerivedReqRship(session);
        entity.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return entity;
    }

    /// <summary>
    /// Revision counterpart of CopyFromEntity. It fills only TargetRequirement and leaves the owner
    /// unset.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogDerivedFromViewData resultViewData, object parentEntity, DerivedReqRshipRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, parentId);
        }
        if (sourceEntity.TargetRequirement != null)
        {
          resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.TargetRequirement, childDepth, filter, grandChildCounts);
        }
      }
    }
  }

  /// <summary>
  /// Shows the same DerivedReqRship from the target side. The dialog exposes the SourceRequirement,
  /// and the owner is the TargetRequirement.
  /// </summary>
  public class RequirementDialogDerivingViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogDerivingViewData, DerivedReqRship, DerivedReqRshipRevision>
  {

    protected override void CopyFromEntity(RiaSession session, RequirementDialogDerivingViewData resultViewData, object parentEntity, DerivedReqRship sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);
      object instanceParent = parentEntity;

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          // The counts use the relationship's id, as in the derived-from service.
          grandChildCounts = GetGrandChildCounts(session, parentId);
        }
        if (sourceEntity.SourceRequirement != null)
        {
          resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.SourceRequirement, childDepth, filter, grandChildCounts);
        }
        if (sourceEntity.TargetRequirement != null)
        {
          // In this view the target requirement is the owner, the reverse of the derived-from
          // service.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.TargetRequirement);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // A new relationship starts with an empty source requirement view data under the parent.
        resultViewData.SourceRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, instanceParent, childDepth, filter);
      }
    }
    /// <summary>
    /// Follows the same three cases as the derived-from service, applied to SourceRequirement.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, DerivedReqRship targetEntity, RequirementDialogDerivingViewData sourceViewData)
    {
      if (sourceViewData.SourceRequirement == null)
      {
        targetEntity.SourceRequirement = null;
      }
      else if (sourceViewData.SourceRequirement.IsTransient)
      {
        EntityId viewDataEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SourceRequirement);
        targetEntity.SourceRequirement = EntityService.QueryEntity<Requirement>(session, viewDataEntityId);
      }
      else
      {
        if (targetEntity.SourceRequirement == null || sourceViewData.SourceRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.SourceRequirement))
        {
          targetEntity.SourceRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId);
        }
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SourceRequirement);
      }
      session.SaveOrUpdate(targetEntity);
    }

    protected override DerivedReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogDerivingViewData sourceViewData)
    {
      DerivedReqRship result;
      // The owner id's type is compared with the Requirement type's full name. For example, a
      // dialog owned by requirement B where A was picked as the source builds a relationship whose
      // Parent is A and whose TargetRequirement is B. This path needs SourceRequirement to be set.
      if (sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(Requirement).FullName)
      {
        result = CreateEntity(session, EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId));
        result.TargetRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.OwnerEntityId);
      }
      else
      {
        // Any other owner falls back to building the relationship directly under parentEntity,
        // with no target set.
        result = CreateEntity(session, parentEntity);
      }
      // The stereotype and empty name are applied on both paths.
      result.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(DerivedReqRship));
      result.Name = string.Empty;
      return result;
    }

    /// <summary>
    /// Same dispatch as the derived-from service: Requirement first, then IElement, then wrapper
    /// unwrapping.
    /// </summary>
    protected override DerivedReqRship CreateEntity(RiaSession session, object parentEntity)
    {
      DerivedReqRship entity = null;
      if (parentEntity is Requirement)
      {
        Requirement parentEntityRequirement = (Requirement)parentEntity;
        entity = new DerivedReqRship(session);
        entity.Parent = parentEntityRequirement;
      }
      else if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        entity = new DerivedReqRship(session);
        entity.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return entity;
    }

    /// <summary>
    /// Revision counterpart that fills only SourceRequirement, with the same depth and
    /// grandchild-count rules.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogDerivingViewData resultViewData, object parentEntity, DerivedReqRshipRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, parentId);
        }
        if (sourceEntity.SourceRequirement != null)
        {
          resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.SourceRequirement, childDepth, filter, grandChildCounts);
        }
      }
    }
  }
}
