/*
 * Fills an ActivityContextViewData for a Project by loading the entities that extensions
 * contribute to the "Activities" extension point, turning them into a view data collection, and
 * recording the project's owner id. When no project is given, only the owner id is set, and it is
 * taken from the parent entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Impl;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ActivityContextViewDataService : EntityViewDataServiceBase<ActivityContextViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Project>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityContextViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<KeyValuePair<object, System.Type>> activityEntities = new List<KeyValuePair<object, System.Type>>();
			if (sourceEntity != null)
			{
				// The "Activities" extension point decides which entity and view data type pairs
				// end up in the collection, and the filter is applied while they are loaded.
				activityEntities = ViewDataServiceFactory.LoadExtendingEntities<ActivityContextViewData>(session, "Activities", sourceEntity, filter);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are looked up only at depth 1; at any other depth null is
				// passed on and the collection is built without them.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Activities = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, activityEntities, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no project, Activities stays unset and the parent entity itself is treated
				// as the owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
