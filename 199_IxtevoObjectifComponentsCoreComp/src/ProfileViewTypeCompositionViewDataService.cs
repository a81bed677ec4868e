/*
 * Maps ProfileViewTypeComposition entities to view data and back. CopyFromEntity looks up the
 * referenced view type composition to copy its parent view type's full name and its child role
 * name, and takes the owner from the ProfileComponent. CreateEntity makes a new composition
 * attached to a parent ProfileComponent, and CopyToEntity persists it through the session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ProfileViewTypeCompositionViewDataService : EntityViewDataServiceBase<ProfileViewTypeCompositionViewData, ProfileViewTypeComposition>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileViewTypeCompositionViewData resultViewData, object parentEntity, ProfileViewTypeComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var viewTypeComposition = sourceEntity.GetViewTypeComposition(session);
			if (viewTypeComposition != null)
			{
				resultViewData.ParentViewTypeFullName = viewTypeComposition.ParentViewType.FullyQualifiedName;
				resultViewData.ChildRoleName = viewTypeComposition.ChildRoleName;
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.ProfileComponent != null)
				    { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProfileComponent); }
			} 
			else if (parentEntity != null)
			{
			    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		protected override void CopyToEntity(RiaSession session, ProfileViewTypeComposition targetEntity, ProfileViewTypeCompositionViewData sourceViewData)
		{
			// No view-data field is copied onto the entity here; the method only passes the entity
			// to SaveOrUpdate.
			session.SaveOrUpdate(targetEntity);
		}
		protected override ProfileViewTypeComposition CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileViewTypeComposition result = null;
	        // A ProfileComponent parent gets the new item added to its
	        // ProfileViewTypeCompositions. A wrapper is unwrapped with GetInstance and retried, so
	        // nested wrappers are peeled one level per call. Any other parent yields null.
	        if (parentEntity is ProfileComponent)
			{
				var profileComponent = (ProfileComponent)parentEntity;
				result = new ProfileViewTypeComposition();
				profileComponent.AddItemToProfileViewTypeCompositions(result);
			}
	        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
	        {
	            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
	        }
			return result;
		}
		#endregion
	}
}
