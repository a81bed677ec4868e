/*
 * Copies an IPropertyType into ApplicationSystemPropertyTypeViewData: its name, and an owner id.
 * The owner id is taken from the property type's own Parent, or from the caller's parent entity
 * when there is no source entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	public class ApplicationSystemPropertyTypeViewDataService : EntityViewDataServiceBase<ApplicationSystemPropertyTypeViewData, IPropertyType>
	{
		protected override void CopyFromEntity(RiaSession session, ApplicationSystemPropertyTypeViewData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				// If the source has no Parent, OwnerEntityId stays unset even when parentEntity is
				// given.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity the view data describes a new item, so its owner is the
				// parent it will be created under.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
