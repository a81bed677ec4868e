/*
 * Converts project users associated with a requirement to and from board view data, and creates
 * new associations. CopyFromEntity flattens the project user, its user and that user's database
 * user into flat id and text fields. CopyToEntity walks the same three levels back: it swaps a
 * reference when the view data names another entity, or updates and saves the entity when the id
 * matches exactly. Each level is saved before its owner, and the association itself is saved last.
 */
using System; 
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers; 
using Ixtevo.RiaFramework.RiaServiceInterface; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaViewData; 

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The view data service for view data UserStoryBoardAssociatedProjectUserViewData
    /// </summary>
	public class UserStoryBoardAssociatedProjectUserViewDataService : EntityViewDataServiceBase<UserStoryBoardAssociatedProjectUserViewData, AssociatedProjectUser>
	{
		protected override void CopyFromEntity(RiaSession session, UserStoryBoardAssociatedProjectUserViewData resultViewData, object parentEntity, AssociatedProjectUser sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter) 
		{ 

			 
			// The group uuids are taken from each membership's project group. When there is no
			// project user, the list keeps its default.
			if (sourceEntity != null && sourceEntity.ProjectUser != null)
			{
				resultViewData.MemberProjectGroupUuids = sourceEntity.ProjectUser.MemberOfGroup.Select(pgm => pgm.ProjectGroup.Uuid).ToList();
			}
			if (sourceEntity != null)
			{ 
				resultViewData.WorkingTime = sourceEntity.WorkingTime; 
				if (sourceEntity.ProjectUser != null) 
				{
					if (sourceEntity.ProjectUser.User != null) 
					{
						// Each nested field is copied only when every link above it is set. A
						// missing user therefore leaves both the user fields and the database user
						// fields at their defaults.
						if (sourceEntity.ProjectUser.User.DatabaseUser != null) 
						{
							resultViewData.DatabaseUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName; 
							resultViewData.DatabaseUserId = session.GetEntityId(sourceEntity.ProjectUser.User.DatabaseUser); 
							resultViewData.DatabaseUserInitials = sourceEntity.ProjectUser.User.DatabaseUser.Initials; 
							resultViewData.DatabaseUserLogin = sourceEntity.ProjectUser.User.DatabaseUser.Login; 
						} 
						resultViewData.UserId = session.GetEntityId(sourceEntity.ProjectUser.User); 
					} 
					resultViewData.ProjectUserId = session.GetEntityId(sourceEntity.ProjectUser); 
				} 
				if (sourceEntity.Parent != null) 
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Parent); 
				} 
				 
			} 
			else 
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity); 
				} 
			} 
			 
		}
		
		protected override void CopyToEntity(RiaSession session, AssociatedProjectUser targetEntity, UserStoryBoardAssociatedProjectUserViewData sourceViewData)
		{ 
			 
			targetEntity.WorkingTime = sourceViewData.WorkingTime; 
			// Every level follows one pattern. A null id in the view data detaches the reference.
			// An id that differs apart from version loads the named entity. An id equal by ==
			// updates fields in place. The remaining case, where EqualsIgnoreVersion holds but ==
			// does not, throws a version conflict.
			EntityId targetProjectUserEntityId = targetEntity.ProjectUser == null ? null : session.GetEntityId(targetEntity.ProjectUser); 
			if (sourceViewData.ProjectUserId == null)
			{ 
				targetEntity.ProjectUser = null; 
			} 
			else if (!sourceViewData.ProjectUserId.EqualsIgnoreVersion(targetProjectUserEntityId)) 
			{
				targetEntity.ProjectUser = session.QueryEntity<ProjectUser>(sourceViewData.ProjectUserId); 
			} 
			else if(targetProjectUserEntityId == sourceViewData.ProjectUserId) 
			{ 
				// Update stuff
				EntityId targetUserEntityId = targetEntity.ProjectUser.User == null ? null : session.GetEntityId(targetEntity.ProjectUser.User); 
				if (sourceViewData.UserId == null)
				{ 
					targetEntity.ProjectUser.User = null; 
				} 
				else if (!sourceViewData.UserId.EqualsIgnoreVersion(targetUserEntityId)) 
				{
					targetEntity.ProjectUser.User = session.QueryEntity<User>(sourceViewData.UserId); 
				} 
				else if(targetUserEntityId == sourceViewData.UserId) 
				{ 
					// Update stuff
					EntityId targetDatabaseUserEntityId = targetEntity.ProjectUser.User.DatabaseUser == null ? null : session.GetEntityId(targetEntity.ProjectUser.User.DatabaseUser); 
					if (sourceViewData.DatabaseUserId == null)
					{ 
						targetEntity.ProjectUser.User.DatabaseUser = null; 
					} 
					else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(targetDatabaseUserEntityId)) 
					{
						targetEntity.ProjectUser.User.DatabaseUser = session.QueryEntity<DatabaseUser>(sourceViewData.DatabaseUserId); 
					} 
					else if(targetDatabaseUserEntityId == sourceViewData.DatabaseUserId) 
					{ 
						// Update stuff
						targetEntity.ProjectUser.User.DatabaseUser.Initials = sourceViewData.DatabaseUserInitials; 
						// Initials and login are the only database user fields written back; the
						// full name shown in the view data is not copied to the entity.
						targetEntity.ProjectUser.User.DatabaseUser.Login = sourceViewData.DatabaseUserLogin; 
						session.SaveOrUpdate(targetEntity.ProjectUser.User.DatabaseUser);
					} 
					else 
					{ 
						throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
					} 
					// Example: with matching project user and user ids but a different database
					// user id, the user's database user is replaced by the queried one. Then the
					// user, the project user and the association are saved, in that order.
					session.SaveOrUpdate(targetEntity.ProjectUser.User);
				} 
				else 
				{ 
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				} 
				session.SaveOrUpdate(targetEntity.ProjectUser);
			} 
			else 
			{ 
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			} 
			 
			// This will save or update target entity and all children.
			session.SaveOrUpdate(targetEntity); 
		}
		
		protected override AssociatedProjectUser CreateEntity(RiaSession session, object parentEntity)
        { 
			AssociatedProjectUser entity = null; 
			// Requirement is tested before IElement, so a requirement parent sets Parent directly
			// while other elements set the parent on Instance. A wrapper is unwrapped with
			// GetInstance and tried again, and an unmatched parent returns null.
			if (parentEntity is Requirement) 
			{
				Requirement typedParentEntity = (Requirement)parentEntity; 
				 
				entity = new AssociatedProjectUser(session); 
				entity.Parent = typedParentEntity; 
			} 
			else if (parentEntity is IElement) 
			{
				IElement typedParentEntity = (IElement)parentEntity; 
				 
				entity = new AssociatedProjectUser(session);
				entity.Instance.Parent = typedParentEntity; 
			} 
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity; 
		}
		
		
    }
}
