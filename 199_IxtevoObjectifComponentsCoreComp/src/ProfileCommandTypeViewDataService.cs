/*
 * Fills a ProfileCommandTypeViewData from a ProfileCommandType entity. The base service calls
 * CopyFromEntity, which looks up the linked view command type through the session to copy its
 * fully qualified name. It then records which entity owns the item.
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
	public class ProfileCommandTypeViewDataService : EntityViewDataServiceBase<ProfileCommandTypeViewData, ProfileCommandType>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileCommandTypeViewData resultViewData, object parentEntity, ProfileCommandType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var viewCommandType = sourceEntity.GetViewCommandType(session);
			// If no command type is found, CommandTypeFullName is not written and keeps whatever
			// the view data already holds.
			if (viewCommandType != null)
			{
				resultViewData.CommandTypeFullName = viewCommandType.FullyQualifiedName;
			}
			// The owner is the entity's ProfileComponent, and parentEntity is used only when there
			// is no source entity. A source without a ProfileComponent leaves OwnerEntityId
			// unchanged.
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
