/*
 * Fills a ProfileViewAttributeViewData from a ProfileViewAttribute entity. It looks up the
 * referenced view attribute through the session and copies that attribute's name and its owning
 * view type's fully qualified name. It then sets OwnerEntityId from the entity's ProfileComponent.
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
	public class ProfileViewAttributeViewDataService : EntityViewDataServiceBase<ProfileViewAttributeViewData, ProfileViewAttribute>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileViewAttributeViewData resultViewData, object parentEntity, ProfileViewAttribute sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var viewAttribute = sourceEntity.GetViewAttribute(session);
			// Both names come from one lookup, so when it yields null neither field is written.
			if (viewAttribute != null)
			{
				resultViewData.ParentViewTypeFullName = viewAttribute.ViewType.FullyQualifiedName;
				resultViewData.ViewAttributeName = viewAttribute.Name;
			}
			// parentEntity supplies the owner only when there is no source entity.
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
