/*
 * Converts owns relationships, which tie a stakeholder to a target goal with a weight, to and from
 * owned-goal view data, including read-only copies from revisions. Reading copies the weight, the
 * target goal's id, name, stereotype and stereotype hierarchy, and the stakeholder as owner.
 * Writing clears the name, supplies defaults and copies the weight, then either retargets the goal
 * or renames the current goal in place. Creation attaches a new relationship to a stakeholder or
 * element parent, and unwraps domain wrappers recursively.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using System;
  using System.Collections.Generic;

  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// View data service for owned goal.
  /// </summary>
  public class OwnedGoalViewDataService :
    EntityAndRevisionViewDataServiceBase<OwnedGoalViewData, OwnsRelationship, OwnsRelationshipRevision>
  {
    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
    protected override void CopyFromEntity(
      RiaSession session,
      OwnedGoalViewData resultViewData,
      object parentEntity,
      OwnsRelationship sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // The hierarchy is taken from TargetGoal.StereoType, while the stereotype id and name
        // below come from TargetGoal.Instance.StereoType. Each is null-checked on its own.
        if ((sourceEntity.TargetGoal != null) && (sourceEntity.TargetGoal.StereoType != null))
        {
          resultViewData.TargetGoalStereoTypeHierarchy = sourceEntity.TargetGoal.StereoType.GetStereoTypeHierarchy(session);
        }

        resultViewData.Weight = sourceEntity.Weight;

        if (sourceEntity.TargetGoal != null)
        {
          resultViewData.TargetGoalId = session.GetEntityId(sourceEntity.TargetGoal);

          resultViewData.TargetGoalName = sourceEntity.TargetGoal.Instance.Name;

          if (sourceEntity.TargetGoal.Instance.StereoType != null)
          {
            resultViewData.TargetGoalStereoTypeId = session.GetEntityId(sourceEntity.TargetGoal.Instance.StereoType);
            resultViewData.TargetGoalStereoTypeName = sourceEntity.TargetGoal.Instance.StereoType.Name;
          }
        }

        // The owner id comes from Stakeholder, not SourceStakeholder. Without a source entity, it
        // comes from the parent instead.
        if (sourceEntity.Stakeholder != null)
        {
          resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Stakeholder);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
      }
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
    protected override void CopyToEntity(RiaSession session, OwnsRelationship targetEntity, OwnedGoalViewData sourceViewData)
    {
      // The relationship's name is cleared on every write, whatever it held before.
      targetEntity.Name = string.Empty;

      if (targetEntity.StereoType == null)
      {
        targetEntity.StereoType = session.GetGlobalStereoTypeByName("OwnsRelationship");
      }

      // SourceStakeholder is filled from Stakeholder only when it is empty. For a relationship
      // made by CreateEntity from a stakeholder parent, both therefore end up pointing to the same
      // stakeholder.
      if (targetEntity.SourceStakeholder == null)
      {
        targetEntity.SourceStakeholder = targetEntity.Stakeholder;
      }

      targetEntity.Weight = sourceViewData.Weight;

      // The current target id is read before any change, so that it can be compared with the
      // incoming id.
      var currentTargetGoalId = targetEntity.TargetGoal != null
                                  ? session.GetEntityId(targetEntity.TargetGoal)
                                  : null;

      // There are four outcomes. A null incoming id detaches the goal. An id for which
      // EqualsIgnoreVersion is false loads and sets that other goal. An id equal to the current
      // one by == renames the current goal to TargetGoalName and saves it separately. An id that
      // passes EqualsIgnoreVersion but fails == throws a MultiUserException of kind
      // EntityVersionConflict, and nothing is saved.
      if (sourceViewData.TargetGoalId == null)
      {
        targetEntity.TargetGoal = null;
      }
      else if (!sourceViewData.TargetGoalId.EqualsIgnoreVersion(currentTargetGoalId))
      {
        targetEntity.TargetGoal = session.QueryEntity<Goal>(sourceViewData.TargetGoalId);
      }
      else if (currentTargetGoalId == sourceViewData.TargetGoalId)
      {
        targetEntity.TargetGoal.Instance.Name = sourceViewData.TargetGoalName;
        session.SaveOrUpdate(targetEntity.TargetGoal);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      // The relationship is saved last, after any separate save of the renamed target goal.
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity"/>
    protected override OwnsRelationship CreateEntity(RiaSession session, object parentEntity)
    {
      OwnsRelationship result = null;

      // Stakeholder is tested before IElement, so a parent matching both becomes the
      // relationship's Stakeholder. Wrappers recurse on their inner instance. Other non-null
      // parents give null, and a null parent throws at GetType.
      if (parentEntity is Stakeholder)
      {
        Stakeholder stakeholder = (Stakeholder)parentEntity;
        result = new OwnsRelationship(session);
        result.Stakeholder = stakeholder;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement)parentEntity;
        result = new OwnsRelationship(session);
        result.Instance.Parent = element;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }

    /// <inheritdoc cref="EntityAndRevisionViewDataServiceBase{TViewData,TEntity,TRevision}.CopyFromEntityRevision"/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      OwnedGoalViewData resultViewData,
      object parentEntity,
      OwnsRelationshipRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Revisions fill the same weight and target goal fields as CopyFromEntity, but never the
      // owner id, even when a parent is given.
      if (sourceEntity != null)
      {
        if ((sourceEntity.TargetGoal != null) && (sourceEntity.TargetGoal.StereoType != null))
        {
          resultViewData.TargetGoalStereoTypeHierarchy = sourceEntity.TargetGoal.StereoType.GetStereoTypeHierarchy(session);
        }

        resultViewData.Weight = sourceEntity.Weight;

        if (sourceEntity.TargetGoal != null)
        {
          resultViewData.TargetGoalId = session.GetEntityId(sourceEntity.TargetGoal);

          resultViewData.TargetGoalName = sourceEntity.TargetGoal.Instance.Name;

          if (sourceEntity.TargetGoal.Instance.StereoType != null)
          {
            resultViewData.TargetGoalStereoTypeId = session.GetEntityId(sourceEntity.TargetGoal.Instance.StereoType);
            resultViewData.TargetGoalStereoTypeName = sourceEntity.TargetGoal.Instance.StereoType.Name;
          }
        }
      }
    }
  }
}
