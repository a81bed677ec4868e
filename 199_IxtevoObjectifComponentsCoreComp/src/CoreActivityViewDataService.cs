/*
 * Maps an Activity to CoreActivityViewData by copying its name, position, visibility, kind and
 * stereotype details, and by building the ChildActivities collection. At depth 0, when a
 * precomputed child count is available, ChildActivities is built from that count alone and no
 * children are loaded; in every other case the child entities are loaded. A static
 * LoadExtendingEntities hook supplies a project's root activities as CoreActivityViewData entries,
 * but only for one named parent view data type and the "Activities" extension point.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class CoreActivityViewDataService : EntityViewDataServiceBase<CoreActivityViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>
	{
		protected override void CopyFromEntity(RiaSession session, CoreActivityViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			System.Math.Max(0, depth - 1);
			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity> childEntities = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
			long? childEntityCount = null;
			if (sourceEntity != null)
			{
				// Children are loaded when depth is above zero or when no cached "ChildActivities"
				// count exists; otherwise only the count is kept. For example, at depth 0 with a
				// cached count of 5, childEntities stays empty and childEntityCount becomes 5. At
				// depth above zero the || short-circuits, so childCounts is read only at depth 0.
				if (depth > 0 || !childCounts.GetChildCount("ChildActivities").HasValue)
				{
					childEntities = GetItems(session, sourceEntity.ChildActivities, "ChildActivities", filter);
				}
				else
				{
					childEntityCount = childCounts.GetChildCount("ChildActivities");
				}
			}
			// StereoTypeHierarchy is resolved through the session and is set only when the
			// activity has a stereotype; otherwise it is left as it was.
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Position = sourceEntity.Position;
				resultViewData.IsPublic = sourceEntity.IsPublic;
				resultViewData.ActivityKind = sourceEntity.ActivityKind;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				// Depth 0 uses the overload that takes the optional child count, so a count-only
				// lazy collection is possible. Deeper levels pass depth, filter and grand-child
				// counts so that children can be expanded further.
				if (depth == 0)
				{
					resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CoreActivityViewData>(session, childEntityCount, childEntities);
				}
				else
				{
					resultViewData.ChildActivities = ViewDataServiceFactory.QueryLazyViewDataCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CoreActivityViewData>(session, childEntities, depth, filter, grandChildCounts);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Because this is an iterator, nothing is loaded until the result is enumerated. For any
		/// other combination of view data type, extension point or parent type, it yields an empty
		/// sequence.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// The parent view data type is matched on its exact full name string, so a renamed or
			// moved type no longer matches.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData" && extensionPointName == "Activities" && parentEntity is Project)
			{
				foreach (var childEntity in GetItems(session, ((Project)parentEntity).RootActivities, "RootActivities", filter))
				{
					yield return new KeyValuePair<object, System.Type>(childEntity, typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CoreActivityViewData));
				}
			}
		}
	}
}
