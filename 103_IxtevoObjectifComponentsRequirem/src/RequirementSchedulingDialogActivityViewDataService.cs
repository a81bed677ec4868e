/*
 * Converts an Activity into the scheduling dialog's activity view data and back, and creates new
 * activities under several kinds of parent. Reading copies the name, the owner id and the
 * ActivityRealizePackageRships collection as backlog view data. Writing saves the activity itself
 * before it synchronises that owned collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementSchedulingDialogActivityViewDataService : EntityViewDataServiceBase<RequirementSchedulingDialogActivityViewData, Activity>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementSchedulingDialogActivityViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The clamped depth is computed, but the backlog collection below is queried with the
			// unchanged depth.
			var newDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				// Pre-Query the GrandChildCounts to reduce the number of user queries when asking whether children exist or not
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;

				// The relationship items are fetched through GetItems together with the property
				// name and the caller's filter, so the filter can narrow the backlog list.
				var activitiesQuery = GetItems(session, sourceEntity.ActivityRealizePackageRships, "ActivityRealizePackageRships", filter);
				resultViewData.ActivityRealizePackageRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementSchedulingDialogBacklogViewData>(session, activitiesQuery, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					// Only the owner's id is exposed, not the owner itself.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// For a new activity, the owner id is taken from the parent entity.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, Activity targetEntity, RequirementSchedulingDialogActivityViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;

			session.SaveOrUpdate(targetEntity); // Save the parent first, because insert needs the parent on the grandchildren

			// Backlog rows from the dialog are reconciled against the activity's existing
			// relationship list.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityRealizePackageRships, sourceViewData.ActivityRealizePackageRships);
		}

		protected override Activity CreateEntity(RiaSession session, object parentEntity)
		{
			Activity result = null;

			// The parent is tried as each type in turn, and the first match wins. For example, a
			// Project parent sets ParentAsProject.
			var activityParent = parentEntity as Activity;
			var projectParent = parentEntity as Project;
			var patternParent = parentEntity as Pattern;
			var iElementParent = parentEntity as IElement;

			if (activityParent != null)
			{
				result = new Activity
				{
					Parent = activityParent
				};
			}
			else if (projectParent != null)
			{
				result = new Activity
				{
					ParentAsProject = projectParent
				};
			}
			else if (patternParent != null)
			{
				result = new Activity
				{
					ParentAsPattern = patternParent
				};
			}
			else if (iElementParent != null)
			{
				result = new Activity();
				// An IElement parent takes the new activity through AddItemToOwnedElements instead
				// of a parent property.
				iElementParent.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped entities are unwrapped and dispatched again. Null is returned when
				// nothing matches.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
