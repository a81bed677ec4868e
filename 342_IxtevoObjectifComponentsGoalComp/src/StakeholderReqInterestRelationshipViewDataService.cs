/*
 * Maps a relationship between its entity, its revisions and the view data a client edits. The
 * relationship records a stakeholder's interest in a target element, with a name and a weight.
 * CopyFromEntity and CopyFromEntityRevision copy the name, the weight, the stereotype, and the ids
 * of the target element and stakeholder; only the current-entity path also reports the owning
 * parent stakeholder. CopyToEntity resolves those ids back to entities and saves. CreateEntity
 * attaches a new relationship to a stakeholder or element owner, unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  public class StakeholderReqInterestRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderReqInterestRelationshipViewData, StakeholderReqInterestRelationship, StakeholderReqInterestRelationshipRevision>
  {
    /// <summary>
    /// No nested view data is loaded here: every reference is returned only as an id.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, StakeholderReqInterestRelationshipViewData resultViewData, object parentEntity, StakeholderReqInterestRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;
        resultViewData.Weight = sourceEntity.Weight;
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }
        if (sourceEntity.TargetElement != null)
          resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
        if (sourceEntity.Stakeholder != null)
          resultViewData.StakeholderId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
        // OwnerEntityId comes from the parent stakeholder, which CreateEntity sets for stakeholder
        // parents.
        if (sourceEntity.ParentStakeholder != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStakeholder);
          return;
        }
      }
      else
      {
        // A new relationship gets only its owner id. Unlike the link service, no default
        // stereotype is filled in at this point.
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, StakeholderReqInterestRelationship targetEntity, StakeholderReqInterestRelationshipViewData sourceViewData)
    {
      // Query-only view data is never written back: the entity is left as it is and is not saved.
      if (sourceViewData.IsQueryOnly)
        return;
      // The default stereotype is written into the view data first, so the lookup below resolves
      // it when the client sent none.
      if (sourceViewData.StereoTypeId == null)
        sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StakeholderReqInterestRelationship"));
      targetEntity.Instance.Name = sourceViewData.Name;
      // The stakeholder and target element are re-resolved from their ids on each save.
      // ParentStakeholder is not touched, so the owner set at creation stays.
      targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.StakeholderId);
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      targetEntity.Weight = sourceViewData.Weight;
      targetEntity.TargetElement = EntityService.QueryEntity<IElement>(session, sourceViewData.TargetElementId);
      session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// Stakeholder parents become ParentStakeholder and element parents become the instance's
    /// Parent. Wrappers are unwrapped and checked again, and any other parent yields null.
    /// </summary>
    protected override StakeholderReqInterestRelationship CreateEntity(RiaSession session, object parentEntity)
    {
      StakeholderReqInterestRelationship entity = null;
      if (parentEntity is Stakeholder)
      {
        Stakeholder stakeholder = (Stakeholder) parentEntity;
        entity = new StakeholderReqInterestRelationship(session);
        entity.ParentStakeholder = stakeholder;
      }
      else if (parentEntity is IElement)
      {
        IElement instance = (IElement) parentEntity;
        entity = new StakeholderReqInterestRelationship(session);
        entity.Instance.Parent = instance;
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
      return entity;
    }

    /// <summary>
    /// Revision counterpart of CopyFromEntity. A null revision leaves the view data as it is, and
    /// no owner id is reported.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, StakeholderReqInterestRelationshipViewData resultViewData, object parentEntity, StakeholderReqInterestRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity == null)
        return;
      resultViewData.Name = sourceEntity.Instance.Name;
      resultViewData.Weight = sourceEntity.Weight;
      if (sourceEntity.Instance.StereoType != null)
      {
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
      }
      if (sourceEntity.TargetElement != null)
        resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
      if (sourceEntity.Stakeholder == null)
        return;
      resultViewData.StakeholderId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
    }
  }
}
