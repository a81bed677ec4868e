/*
 * Maps AssociatedProjectUser entities and their revisions to view data holding working time, the
 * requirement and project user ids, the project user's database full name and the owner id.
 * Current entities and revisions are read by near-identical methods, but only the current entity
 * supplies an owner id, taken from its Parent or, without an entity, from the parent argument.
 * CopyToEntity writes working time and re-resolves the requirement and project user from the ids
 * in the view data before saving. The view-data overload of CreateEntity relies on the
 * parent-based overload, then fills the requirement, name and stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic; 
using System;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class AssociatedProjectUserViewDataService : EntityAndRevisionViewDataServiceBase<AssociatedProjectUserViewData, AssociatedProjectUser, AssociatedProjectUserRevision>
	{
		protected override void CopyFromEntity(RiaSession session, AssociatedProjectUserViewData resultViewData, object parentEntity, AssociatedProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
	        if (sourceEntity != null && sourceEntity.ProjectUser != null)
            {
                // Assumes a non-null project user always has a User with a DatabaseUser; only the
                // project user itself is null-checked.
                resultViewData.DatabaseUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
            }
			if (sourceEntity != null)
			{
				resultViewData.WorkingTime = sourceEntity.WorkingTime;
	            if (sourceEntity.Requirement != null)
	            {
	                resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
	            }
	            if (sourceEntity.ProjectUser != null)
	            {
	                resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
	            }
	            if (sourceEntity.Parent != null)
	            {
	                // The owner comes from Parent, the link CreateEntity sets for a Requirement
	                // parent, which is kept apart from the Requirement property that CopyToEntity
	                // can reassign.
	                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
	            }				
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
			
		
		/// <summary>
		/// Revision counterpart of CopyFromEntity: it fills the same name, working time and ids,
		/// but sets no owner id and leaves the view data untouched when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, AssociatedProjectUserViewData resultViewData, object parentEntity, AssociatedProjectUserRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
	        if (sourceEntity != null && sourceEntity.ProjectUser != null)
            {
                resultViewData.DatabaseUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
            }
			if (sourceEntity != null)
			{
				resultViewData.WorkingTime = sourceEntity.WorkingTime;
	            if (sourceEntity.Requirement != null)
	            {
	                resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
	            }
	            if (sourceEntity.ProjectUser != null)
	            {
	                resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
	            }
	        }
	    }
			
		protected override void CopyToEntity(RiaSession session, AssociatedProjectUser targetEntity, AssociatedProjectUserViewData sourceViewData)
		{
				targetEntity.WorkingTime = sourceViewData.WorkingTime;
				// Both references are looked up again by id on every save, so changing
				// RequirementId or ProjectUserId in the view data relinks the entity, while the
				// owner link stays as it was.
				targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
				targetEntity.ProjectUser = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ProjectUserId);
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Used when creating from view data: falls back to the parent as the requirement, so the
		/// parent must be a Requirement when the parent-based CreateEntity leaves Requirement
		/// unset, or the cast throws.
		/// </summary>
		protected override AssociatedProjectUser CreateEntity(RiaSession session, object parentEntity, AssociatedProjectUserViewData sourceViewData)
		{
			var obj = CreateEntity(session, parentEntity);
			if( obj.Requirement == null )
			{
				obj.Requirement = obj.Parent;
			}
			// New entities get an empty name and the session's global stereotype for
			// AssociatedProjectUser, so every one created here shares that stereotype.
			obj.Name = string.Empty;
			obj.StereoType = session.GetGlobalStereoTypeByType(typeof(AssociatedProjectUser));
			return obj;
		}
		
		protected override AssociatedProjectUser CreateEntity(RiaSession session, object parentEntity)
		{
			AssociatedProjectUser associatedProjectUser = null;
			// Requirement is tested before IElement, so a parent matching both takes this branch
			// and gets Parent set rather than Instance.Parent.
			if (parentEntity is Requirement)
			{
				var obj = (Requirement)parentEntity;
				associatedProjectUser = new AssociatedProjectUser(session);
				associatedProjectUser.Parent = obj;
			}
			else if (parentEntity is IElement)
			{
				var objElement = (IElement)parentEntity;
				associatedProjectUser = new AssociatedProjectUser(session);
				associatedProjectUser.Instance.Parent = objElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and handed back to this method.
				associatedProjectUser = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return associatedProjectUser;
	    }

	}
}
