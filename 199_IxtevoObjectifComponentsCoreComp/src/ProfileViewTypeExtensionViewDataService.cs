/*
 * Maps ProfileViewTypeExtension entities to view data and back. CopyFromEntity looks up the
 * referenced view type extension to copy the extended view type's full name and the extending view
 * type's short name, and takes the owner from the ProfileComponent. CreateEntity attaches a new
 * extension to a parent ProfileComponent, and CopyToEntity saves it through the session.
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
	public class ProfileViewTypeExtensionViewDataService : EntityViewDataServiceBase<ProfileViewTypeExtensionViewData, ProfileViewTypeExtension>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileViewTypeExtensionViewData resultViewData, object parentEntity, ProfileViewTypeExtension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var viewTypeExtension = sourceEntity.GetViewTypeExtension(session);
			if (viewTypeExtension != null)
			{
				// ParentViewTypeFullName holds the extended type, not the extending one; the
				// extending type contributes only its Name.
				resultViewData.ParentViewTypeFullName = viewTypeExtension.ExtendedViewType.FullyQualifiedName;
				resultViewData.ExtensionViewTypeName = viewTypeExtension.ExtendingViewType.Name;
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
		protected override void CopyToEntity(RiaSession session, ProfileViewTypeExtension targetEntity, ProfileViewTypeExtensionViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Returns null unless the parent is a ProfileComponent, or an IDomainEntityWrapper whose
		/// unwrapped instance, checked recursively, leads to one. A ProfileComponent parent gets
		/// the new extension added to its ProfileViewTypeExtensions before the method returns.
		/// </summary>
		protected override ProfileViewTypeExtension CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileViewTypeExtension result = null;
	        if (parentEntity is ProfileComponent)
			{
				var profileComponent = (ProfileComponent)parentEntity;
				result = new ProfileViewTypeExtension();
				profileComponent.AddItemToProfileViewTypeExtensions(result);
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
