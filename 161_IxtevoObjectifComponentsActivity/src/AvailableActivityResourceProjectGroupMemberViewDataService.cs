/*
 * Maps project group members to and from the view data used to offer available activity resources.
 * Reading a member fills its available working time per day and the identifier of its owning
 * project group. Reading a revision fills only the group identifier. Writing back resolves the
 * group by identifier and saves the member through the session. Creation attaches a new member to
 * a parent project group, or first unwraps a domain entity wrapper.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class AvailableActivityResourceProjectGroupMemberViewDataService
    : EntityAndRevisionViewDataServiceBase<AvailableActivityResourceProjectGroupMemberViewData, ProjectGroupMember, ProjectGroupMemberRevision>
  {
    protected override void CopyFromEntity( RiaSession session, AvailableActivityResourceProjectGroupMemberViewData resultViewData, Object parentEntity, ProjectGroupMember sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // A member that points at a project user is scored by that user's working time. The group
        // branch is only reached when no user is set, and a member with neither leaves the value
        // unset.
        if (sourceEntity.MemberProjectUser != null)
        {
          // Start and end are both the current moment, so the calculated working time is for
          // today, scaled by the member's relative availability; for example 0.5 times a
          // calculated 28800 gives 14400.
          resultViewData.AvailableWorkingTimePerDay = Convert.ToInt64(sourceEntity.RelativeAvailability * ActivityResourceAvailableTimeCalculator.CalculateProjectUserWorkingTimePerDay(sourceEntity.MemberProjectUser, DateTime.Now, DateTime.Now));
        }
        else if (sourceEntity.MemberProjectGroup != null)
        {
          resultViewData.AvailableWorkingTimePerDay = Convert.ToInt64(sourceEntity.RelativeAvailability * ActivityResourceAvailableTimeCalculator.CalculateProjectGroupWorkingTimePerDay(sourceEntity.MemberProjectGroup, DateTime.Now, DateTime.Now));
        }
      }

      if (sourceEntity != null)
      {
        if (sourceEntity.ProjectGroup != null)
        {
          resultViewData.ProjectGroupId = EntityService.GetEntityId( session, sourceEntity.ProjectGroup);
        }
        // The project group is also the owner, so OwnerEntityId and ProjectGroupId carry the same
        // entity here. With no source member, the owner comes from the parent instead.
        IElement parentElement = sourceEntity.ProjectGroup;
        if (parentElement != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentElement);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyFromEntityRevision( RiaSession session, AvailableActivityResourceProjectGroupMemberViewData resultViewData, Object parentEntity, ProjectGroupMemberRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (sourceEntity.ProjectGroup != null)
        {
          resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
        }
      }
    }

    protected override void CopyToEntity( RiaSession session, ProjectGroupMember targetEntity, AvailableActivityResourceProjectGroupMemberViewData sourceViewData)
    {
      targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ProjectGroupId);
      session.SaveOrUpdate(targetEntity);
    }

    protected override ProjectGroupMember CreateEntity(RiaSession session, Object parentEntity)
    {
      ProjectGroupMember result = null;
      if (parentEntity is ProjectGroup)
      {
        ProjectGroup parentProjectGroup = (ProjectGroup)parentEntity;
        result = new ProjectGroupMember();
        parentProjectGroup.AddItemToChildProjectGroupMembers(result);
      }
      else
        if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // This calls the base class implementation with the unwrapped instance rather than
        // re-entering this override, so the ProjectGroup branch above does not see it. The parent
        // must be non-null, because the wrapper test calls GetType on it.
        result = base.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
