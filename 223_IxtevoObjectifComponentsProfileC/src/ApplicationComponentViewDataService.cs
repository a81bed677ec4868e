/*
 * Fills an ApplicationComponentViewData from a Component. It copies the component's name, core
 * flag and uuid, and builds a nested collection of its view types. That collection is first
 * narrowed by GetItems under the "ViewTypes" key with the given filter, then limited to types for
 * which IsVisible holds. The owner id comes from the caller's parent entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	public class ApplicationComponentViewDataService : EntityViewDataServiceBase<ApplicationComponentViewData, Component>
	{
		protected override void CopyFromEntity(RiaSession session, ApplicationComponentViewData resultViewData, object parentEntity, Component sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			Math.Max(0, depth - 1);
			// Starts as an empty list so the Where below never runs on null when sourceEntity is
			// null.
			IEnumerable<ViewType> viewTypes = new List<ViewType>();
			if (sourceEntity != null)
			{
				viewTypes = GetItems(session, sourceEntity.ViewTypes, "ViewTypes", filter);
			}
			viewTypes = viewTypes.Where(vt => vt.IsVisible());
			if (sourceEntity != null)
			{
				GrandChildCounts gcc = null;
				// Grandchild counts are fetched only at depth 1; at any other depth gcc stays null
				// when it is passed to the nested collection query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					gcc = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.IsCoreComponent = sourceEntity.IsCoreComponent;
				resultViewData.ComponentUuid = sourceEntity.ComponentUuid;
				resultViewData.ViewTypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationViewTypeViewData>(session, viewTypes, depth, filter, gcc);
				// The owner is the parent entity supplied by the caller, not a property of the
				// component; with no parent, OwnerEntityId is left untouched.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}
	}
}
