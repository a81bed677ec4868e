/*
 * Converts a ProjectGroupMember, which places a project user or a project group into an owning
 * project group with a relative availability, into view data and back. Reading nests view data for
 * the owning group, the member group and the member user one level shallower, and works out how
 * much availability the member has left. Writing inserts nested view data that is still transient,
 * reloads or updates persisted ones, and then saves the member. Creation adds the new member to
 * the owning ProjectGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class
		ProjectGroupMemberAvailabilityViewDataService : EntityViewDataServiceBase<
			ProjectGroupMemberAvailabilityViewData, ProjectGroupMember>
	{
		#region Methods

		protected override void CopyFromEntity(
			RiaSession session, ProjectGroupMemberAvailabilityViewData resultViewData, object parentEntity,
			ProjectGroupMember sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view data is queried one level shallower, clamped at zero: depth 2 gives 1,
			// while depth 0 or 1 both give 0.
			int newDepth = Math.Max(0, depth - 1);
			object pgParentEntity = parentEntity;
			object puParentEntity = parentEntity;

			IEnumerable<ProjectGroupMember> parentProjectGroupMembers = null;
			// The member's memberships across groups come from its user if it has one, otherwise
			// from its group.
			if(sourceEntity != null && sourceEntity.MemberProjectUser != null)
			{
				parentProjectGroupMembers = sourceEntity.MemberProjectUser.MemberOfGroup;
			}
			else if(sourceEntity != null && sourceEntity.MemberProjectGroup != null)
			{
				parentProjectGroupMembers = sourceEntity.MemberProjectGroup.MemberOfGroup;
			}
			if(parentProjectGroupMembers != null)
			{
				// Availability left is 1 minus what the same member holds in its other
				// memberships, excluding this one, floored at 0: other shares of 0.25 and 0.5 give
				// 0.25, and shares summing to 1.2 give 0.
				resultViewData.MaxAvailableRelativeAvailability =
					Math.Max(
						0, 1
						   - parentProjectGroupMembers
						     .Where(m => m != sourceEntity)
						     .Sum(m => m.RelativeAvailability));
			}

			if(sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only at depth 1 are grandchild counts fetched for this member and handed to the
				// nested queries; at other depths they receive null.
				if(depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;
				if(sourceEntity.ProjectGroup != null)
				{
					resultViewData.OwnerProjectGroup =
						ViewDataServiceFactory
						.QueryViewData<ProjectGroupMemberAvailabilityOwnerViewData>(
							session, sourceEntity.ProjectGroup, newDepth, filter, grandChildCounts);
				}
				if(sourceEntity.MemberProjectGroup != null)
				{
					resultViewData.MemberProjectGroup =
						ViewDataServiceFactory
						.QueryViewData<ProjectGroupMemberAvailabilityGroupViewData>(
							session, sourceEntity.MemberProjectGroup, newDepth, filter, grandChildCounts);
				}
				if(sourceEntity.MemberProjectUser != null)
				{
					resultViewData.MemberProjectUser =
						ViewDataServiceFactory
						.QueryViewData<ProjectGroupMemberAvailabilityUserViewData>(
							session, sourceEntity.MemberProjectUser, newDepth, filter, grandChildCounts);
				}
				// The owner id points at the owning group, not at the member itself.
				if(sourceEntity.ProjectGroup != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// A new member gets empty group and user view data, both initialized from the
				// parent entity.
				resultViewData.MemberProjectGroup =
					ViewDataServiceFactory
					.InitViewData<ProjectGroupMemberAvailabilityGroupViewData>(
						session, pgParentEntity, newDepth, filter);

				resultViewData.MemberProjectUser =
					ViewDataServiceFactory
					.InitViewData<ProjectGroupMemberAvailabilityUserViewData>(
						session, puParentEntity, newDepth, filter);
			}
		}

		protected override void CopyToEntity(
			RiaSession session, ProjectGroupMember targetEntity, ProjectGroupMemberAvailabilityViewData sourceViewData)
		{
			targetEntity.RelativeAvailability = sourceViewData.RelativeAvailability;

			// All three references follow the same rule: null clears it, transient view data is
			// inserted and the new entity loaded by its id, and persisted view data reloads the
			// entity only when the id differs, then pushes its edits through UpdateViewData.
			if(sourceViewData.OwnerProjectGroup == null)
			{
				targetEntity.ProjectGroup = null;
			}
			else if(sourceViewData.OwnerProjectGroup.IsTransient)
			{
				// A new owning group without an owner id is given this member's id as its owner; a
				// transient member is saved first so GetEntityId has an id to return.
				if(sourceViewData.OwnerProjectGroup.OwnerEntityId == null)
				{
					if(targetEntity.IsEntityTransient)
					{
						session.Save(targetEntity);
					}
					sourceViewData.OwnerProjectGroup.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
				}

				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.OwnerProjectGroup);
				targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, entityId);
			}
			else
			{
				if(targetEntity.ProjectGroup == null
				   || sourceViewData.OwnerProjectGroup.EntityId != EntityService.GetEntityId(session, targetEntity.ProjectGroup))
				{
					targetEntity.ProjectGroup =
						EntityService.QueryEntity<ProjectGroup>(
							session, sourceViewData.OwnerProjectGroup.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.OwnerProjectGroup);
			}

			if(sourceViewData.MemberProjectGroup == null)
			{
				targetEntity.MemberProjectGroup = null;
			}
			else if(sourceViewData.MemberProjectGroup.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.MemberProjectGroup);
				targetEntity.MemberProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, entityId);
			}
			else
			{
				if(targetEntity.MemberProjectGroup == null
				   || sourceViewData.MemberProjectGroup.EntityId
				   != EntityService.GetEntityId(session, targetEntity.MemberProjectGroup))
				{
					targetEntity.MemberProjectGroup =
						EntityService.QueryEntity<ProjectGroup>(
							session, sourceViewData.MemberProjectGroup.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.MemberProjectGroup);
			}

			if(sourceViewData.MemberProjectUser == null)
			{
				targetEntity.MemberProjectUser = null;
			}
			else if(sourceViewData.MemberProjectUser.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.MemberProjectUser);
				targetEntity.MemberProjectUser = EntityService.QueryEntity<ProjectUser>(session, entityId);
			}
			else
			{
				if(targetEntity.MemberProjectUser == null
				   || sourceViewData.MemberProjectUser.EntityId
				   != EntityService.GetEntityId(session, targetEntity.MemberProjectUser))
				{
					targetEntity.MemberProjectUser =
						EntityService.QueryEntity<ProjectUser>(
							session, sourceViewData.MemberProjectUser.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.MemberProjectUser);
			}

			// Saving last persists the availability and all the references set above.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Only a ProjectGroup parent, given directly or through a wrapper, yields a member, which
		/// is registered among the group's child members; any other parent gives null.
		/// </summary>
		protected override ProjectGroupMember CreateEntity(RiaSession session, object parentEntity)
		{
			ProjectGroupMember newEntity = null;
			if(parentEntity is ProjectGroup)
			{
				ProjectGroup owner = (ProjectGroup) parentEntity;

				newEntity = new ProjectGroupMember();
				owner.AddItemToChildProjectGroupMembers(newEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return newEntity;
		}

		#endregion
	}
}
