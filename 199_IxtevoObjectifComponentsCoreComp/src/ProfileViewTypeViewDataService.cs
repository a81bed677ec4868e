/*
 * Fills a ProfileViewTypeViewData from a ProfileViewType entity. The referenced view type is
 * looked up through the session for its fully qualified name, and the entity's ProfileComponent
 * becomes OwnerEntityId.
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
	public class ProfileViewTypeViewDataService : EntityViewDataServiceBase<ProfileViewTypeViewData, ProfileViewType>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileViewTypeViewData resultViewData, object parentEntity, ProfileViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var viewType = sourceEntity.GetViewType(session);
			// If no view type is found, ViewTypeFullName is not written.
			if (viewType != null)
			{
				resultViewData.ViewTypeFullName = viewType.FullyQualifiedName;
			}
			// A source entity with no ProfileComponent keeps OwnerEntityId as it was. Only when
			// there is no source entity does parentEntity supply the owner.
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
		#endregion
	}
}
