/*
 * Fills an export view of an Activity: name, position, stereotype id, name and hierarchy, owner
 * id, and a collection of child-activity views. Child activities are narrowed by the filter
 * through GetItems and then built by the view data service factory with the same depth and filter.
 * When no activity is given, only the owner id is set, taken from the parent entity.
 */
#region "Using Directives"
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;
using IStereoTypeExtension = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension;
#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class ExportActivityViewDataService
		: EntityViewDataServiceBase<ExportActivityViewData, Activity>
	{
		protected override void CopyFromEntity(RiaSession session, ExportActivityViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType,
			int depth, IEnumerable<Filter> filter)
		{
			// Starts as an empty list and is replaced by the filtered children only when an
			// activity is present.
			IEnumerable<Activity> sourceActivitiy = new List<Activity>();
			if (sourceEntity != null)
			{
				sourceActivitiy = GetItems(session, sourceEntity.ChildActivities, "ChildActivities", filter);
			}

			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				// The stereotype hierarchy is resolved through the session. With no stereotype,
				// StereoTypeHierarchy is left untouched, and so are StereoTypeId and
				// StereoTypeName below.
				resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts additionalGrandChildCounts = null;
				// Grand-child counts are looked up by the activity's entity id only at depth 1. At
				// any other depth null goes to the child query.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					additionalGrandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.Position = sourceEntity.Position;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;

				}
				// Depth, filter and the optional grand-child counts are passed on unchanged, so
				// the factory decides how far the child tree is expanded.
				resultViewData.ChildActivities = ViewDataServiceFactory.QueryViewDataCollection<ExportActivityViewData>(session, sourceActivitiy, depth, filter, additionalGrandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With neither an activity nor a parent, the view data gets no values at all.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
