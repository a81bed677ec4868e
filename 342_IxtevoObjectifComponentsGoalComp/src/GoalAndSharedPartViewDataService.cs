using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Maps a shared connector segment, current or historical, to and from its view data, and
	/// creates new segments under the right parent.
	/// </summary>
	public class GoalAndSharedPartViewDataService :
		EntityAndRevisionViewDataServiceBase<GoalAndSharedPartViewData,
		GoalAndSharedPart,
		GoalAndSharedPartRevision>
	{
		#region Regular
		protected override void CopyFromEntity(
			RiaSession session,
			GoalAndSharedPartViewData resultViewData,
			object parentEntity,
			GoalAndSharedPart sourceEntity,
			System.Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			int dividedByZeroPreventer = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only fetched at the last level of depth, so the client
				// learns how many children lie below without loading them.
				if (depth == 1)
				{
					// Add the count method for all children to the grandChildCounts variable.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				// Simple properties, also add simple objects (all "by-value" types).
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

				// Children are filtered by property name, so these strings must match the names
				// the filter uses.
				IEnumerable<GoalAndUniquePart> UniqueGoalAndParts = GetItems(session, sourceEntity.UniqueGoalAndParts, "UniqueGoalAndParts", filter);
				IEnumerable<GoalAndSharedPart> FollowingGoalAndSharedParts = GetItems(session, sourceEntity.FollowingGoalAndSharedParts, "FollowingGoalAndSharedParts", filter);

				resultViewData.UniqueGoalAndParts = ViewDataServiceFactory.QueryViewDataCollection<GoalAndUniquePartViewData>(session, UniqueGoalAndParts, depth, filter, grandChildCounts);
				resultViewData.FollowingGoalAndSharedParts = ViewDataServiceFactory.QueryViewDataCollection<GoalAndSharedPartViewData>(session, FollowingGoalAndSharedParts, depth, filter, grandChildCounts);

				// The owner is the link when the segment hangs directly off it, otherwise the
				// shared segment before it. With neither set, OwnerEntityId stays unset.
				if (sourceEntity.GoalAndLink != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalAndLink);
				}
				else if (sourceEntity.PreviousGoalAndSharedPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousGoalAndSharedPart);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		#endregion

		/// <summary>
		/// Copy the data in the specified source view data object to the target entity.
		/// </summary>
		/// <param name="session">The session in the server used to perfom the operation in.</param>
		/// <param name="targetEntity">The entity that will be modified.</param>
		/// <param name="sourceViewData">The viewdata containing the new/modified data</param>
		protected override void CopyToEntity(
			RiaSession session,
			GoalAndSharedPart targetEntity,
			GoalAndSharedPartViewData sourceViewData)
        {
			// Simple properties (also add simple objects - the "by-value" types).
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;

			// The segment is saved before its owned lists, so the children can refer to a
			// persisted parent.
			session.SaveOrUpdate(targetEntity);

			// Complex reference list. Need to save each complexReference that can refer to more references.
			ViewDataServiceFactory.SaveOwnedEntityList<GoalAndUniquePart, GoalAndUniquePartViewData>(session, targetEntity, targetEntity.UniqueGoalAndParts, sourceViewData.UniqueGoalAndParts);
			// Following shared segments can own segments themselves, so saving them recurses down
			// the chain.
			ViewDataServiceFactory.SaveOwnedEntityList<GoalAndSharedPart, GoalAndSharedPartViewData>(session, targetEntity, targetEntity.FollowingGoalAndSharedParts, sourceViewData.FollowingGoalAndSharedParts);
        }
		
		protected override GoalAndSharedPart CreateEntity(RiaSession session, object parentEntity, GoalAndSharedPartViewData sourceViewData)
		{
			// Name and stereotype are set after the parent reference, whatever the parent type. A
			// null result from the parent switch would throw here.
			GoalAndSharedPart newCreatedSharedPart = CreateEntity(session, parentEntity);
			newCreatedSharedPart.Name = string.Empty;
			newCreatedSharedPart.StereoType = session.GetGlobalStereoTypeByName("GoalAndLink");
			return newCreatedSharedPart;
		}

		/// <summary>
		/// Create a new instance of the specified entity.
		/// </summary>
		/// <param name="session">The session in the server used to perfom the operation in.</param>
		/// <returns>A new instance with the required initial values (references).</returns>
		protected override GoalAndSharedPart CreateEntity(RiaSession session, object parentEntity)
		{
			GoalAndSharedPart newEntity = null;
			// The checks go from the concrete wrapper types to the interfaces, so a typed parent
			// sets the typed reference rather than the generic Instance one. The first match wins.
			if (parentEntity is GoalAndLink)
			{
				GoalAndLink goalAndLink = (GoalAndLink)parentEntity;
				newEntity = new GoalAndSharedPart(session);
				newEntity.GoalAndLink = goalAndLink;
			}
			else if (parentEntity is GoalAndSharedPart)
			{
				GoalAndSharedPart goalAndSharedPart = (GoalAndSharedPart)parentEntity;
				newEntity = new GoalAndSharedPart(session);
				newEntity.PreviousGoalAndSharedPart = goalAndSharedPart;
			}
			else if (parentEntity is IAbstractDiagramEdge)
			{
				IAbstractDiagramEdge edge = (IAbstractDiagramEdge)parentEntity;
				newEntity = new GoalAndSharedPart(session);
				newEntity.Instance.MultiEdge = edge;
			}
			else if (parentEntity is IAbstractSharedEdgePart)
			{
				IAbstractSharedEdgePart previousSharedPart = (IAbstractSharedEdgePart)parentEntity;
				newEntity = new GoalAndSharedPart(session);
				newEntity.Instance.PreviousSharedPart = previousSharedPart;
			}
			else if (parentEntity is IElement)
			{
				IElement deployment = (IElement)parentEntity;
				newEntity = new GoalAndSharedPart(session);
				newEntity.Instance.Parent = deployment;
			}
			else
			{
				// Any other parent is unwrapped and the switch is run again on the inner instance.
				// A null parent throws here. A parent that is not a wrapper yields null.
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
			return newEntity;
		}

		/// <summary>
		/// Like CopyFromEntity but for a historical version: read-only, and no owner id is set.
		/// </summary>
		protected override void CopyFromEntityRevision(
			RiaSession session,
			GoalAndSharedPartViewData resultViewData,
			object parentEntity,
			GoalAndSharedPartRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			int dividedByZeroPreventer = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					// Add the count method for all children to the grandChildCounts variable.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				// Simple properties, also add simple objects (all "by-value" types).
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

				IEnumerable<GoalAndUniquePartRevision> UniqueGoalAndParts = GetItems(session, sourceEntity.UniqueGoalAndParts, "UniqueGoalAndParts", filter);
				IEnumerable<GoalAndSharedPartRevision> FollowingGoalAndSharedParts = GetItems(session, sourceEntity.FollowingGoalAndSharedParts, "FollowingGoalAndSharedParts", filter);

				resultViewData.UniqueGoalAndParts = ViewDataServiceFactory.QueryViewDataCollection<GoalAndUniquePartViewData>(session, UniqueGoalAndParts, depth, filter, grandChildCounts);
				resultViewData.FollowingGoalAndSharedParts = ViewDataServiceFactory.QueryViewDataCollection<GoalAndSharedPartViewData>(session, FollowingGoalAndSharedParts, depth, filter, grandChildCounts);
			}
		}
    }
}
