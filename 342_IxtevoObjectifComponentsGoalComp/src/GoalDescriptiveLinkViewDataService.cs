/*
 * Converts goal descriptive links and their revisions to and from view data. Reading fills the
 * name and, when the link belongs to a goal, that goal's entity id as owner. Writing gives the
 * entity a default stereotype, copies the name back and saves it. Creation attaches a new link to
 * a goal or a generic element, and unwraps domain wrappers by recursing on their inner instance.
 * Revisions supply only the name, so their view data never gets an owner id.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
  using System;
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
  using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
  using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// View data service for descriptive link element.
  /// </summary>
  public class GoalDescriptiveLinkViewDataService :
    EntityAndRevisionViewDataServiceBase<GoalDescriptiveLinkViewData, GoalDescriptiveLink, GoalDescriptiveLinkRevision>
  {
    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
    protected override void CopyFromEntity(
      RiaSession session,
      GoalDescriptiveLinkViewData resultViewData,
      object parentEntity,
      GoalDescriptiveLink sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // With no source entity, only the owner id is filled, and it comes from the parent; with
      // neither, the view data is left untouched.
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;

        if (sourceEntity.Goal != null)
        {
          resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Goal);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
      }
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
    protected override void CopyToEntity(RiaSession session, GoalDescriptiveLink targetEntity, GoalDescriptiveLinkViewData sourceViewData)
    {
      // An existing stereotype is kept; only a link without one gets the global stereotype looked
      // up by this fixed name.
      if (targetEntity.StereoType == null)
      {
        targetEntity.StereoType = session.GetGlobalStereoTypeByName("GoalDescriptiveLink");
      }

      targetEntity.Instance.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }

    /// <inheritdoc cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity"/>
    protected override GoalDescriptiveLink CreateEntity(RiaSession session, object parentEntity)
    {
      GoalDescriptiveLink result = null;

      // Goal is tested before IElement, so a parent matching both is linked through the Goal
      // property rather than through Instance.Parent.
      if (parentEntity is Goal)
      {
        Goal goal = (Goal)parentEntity;
        result = new GoalDescriptiveLink(session);
        result.Goal = goal;
      }
      else if (parentEntity is IElement)
      {
        IElement element = (IElement)parentEntity;
        result = new GoalDescriptiveLink(session);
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
      GoalDescriptiveLinkViewData resultViewData,
      object parentEntity,
      GoalDescriptiveLinkRevision sourceEntity,
      int depth,
      IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Instance.Name;
      }
    }
  }
}
