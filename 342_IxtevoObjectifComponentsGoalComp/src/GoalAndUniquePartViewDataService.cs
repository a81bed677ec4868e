/*
 * Converts goal-and-unique-part entities and their revisions into view data and back. The read
 * path copies label and waypoint values, turns the stereotype, node and owner references into
 * entity ids, and asks the service factory for the nested relationship view data one level
 * shallower. The write path copies those values back, resolves the node by id, and inserts or
 * updates the relationship before saving the part. Creation picks which back-reference to set from
 * the runtime type of the parent, unwrapping wrapper objects first.
 */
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
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class GoalAndUniquePartViewDataService :
		EntityAndRevisionViewDataServiceBase<GoalAndUniquePartViewData,
		GoalAndUniquePart,
		GoalAndUniquePartRevision>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			GoalAndUniquePartViewData resultViewData,
			object parentEntity,
			GoalAndUniquePart sourceEntity,
			System.Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// The nested relationship is read one level shallower than this part, floored at zero:
			// a depth of 3 becomes 2, and both 1 and 0 become 0.
			int newDepth = Math.Max(0, depth - 1);
			object parentTemp = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only when this part is the last level being
				// expanded. Otherwise they stay null and are passed on as null.
				if (depth == 1)
				{
					// Add the count method for all children to the grandChildCounts variable.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				// Simple properties, also add simple objects (all "by-value" types).
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				// The view data exposes the label fields under "Unique" names; CopyToEntity maps
				// the same four pairs back.
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;

				// Simple references.
				if (sourceEntity.Instance.StereoType != null)
				{
					// References are sent as entity ids, not nested view data, so the client gets
					// only the identifier of the stereotype and node.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				}
				if (sourceEntity.UniqueGoalNode != null)
				{
					resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueGoalNode);
				}
				if (sourceEntity.GoalAndRelationship != null)
				{
					// Only the relationship is expanded as full view data, using the reduced depth
					// and the same filter and counts.
					resultViewData.GoalAndRelationship = ViewDataServiceFactory.QueryViewData<GoalAndRelationshipViewData>(session, sourceEntity.GoalAndRelationship, newDepth, filter, grandChildCounts);
				}

				// Owner reference - must be last.
				if (sourceEntity.PreviousGoalAndSharedPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousGoalAndSharedPart);
				}
			}
			else
			{
				// With no entity, as when preparing view data for a new part, the owner id comes
				// from the parent instead.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// A fresh relationship view data is initialised against the same parent, so a new
				// part starts out with a relationship object.
				resultViewData.GoalAndRelationship = ViewDataServiceFactory.InitViewData<GoalAndRelationshipViewData>(session, parentTemp, newDepth, filter);
			}
		}

		/// <summary>
		/// Copy the data in the specified source view data object to the target entity.
		/// </summary>
		/// <param name="session">The session in the server used to perfom the operation in.</param>
		/// <param name="targetEntity">The entity that will be modified.</param>
		/// <param name="sourceViewData">The viewdata containing the new/modified data</param>
		protected override void CopyToEntity(
			RiaSession session,
			GoalAndUniquePart targetEntity,
			GoalAndUniquePartViewData sourceViewData)
		{
			// Simple properties (also add simple objects - the "by-value" types).
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
			targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
			targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
			targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;

			// The node reference is set from the view data id on every save, not only when that id
			// changed.
			targetEntity.UniqueGoalNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.UniqueNodeId);
			
			// Simple reference.
			if (sourceViewData.GoalAndRelationship == null)
			{
				// A null relationship in the view data clears the entity's reference.
				targetEntity.GoalAndRelationship = null;
			}
			else if (sourceViewData.GoalAndRelationship.IsTransient)
			{
				// A relationship not yet stored is inserted first, then loaded by the id that the
				// insert returns.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalAndRelationship);
				targetEntity.GoalAndRelationship = EntityService.QueryEntity<GoalAndRelationship>(session, id);
			}
			else
			{
				// The reference is re-queried only when it is missing or points to a different id;
				// the relationship view data is then updated in either case.
				if ((targetEntity.GoalAndRelationship == null) || (sourceViewData.GoalAndRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.GoalAndRelationship)))
				{
					targetEntity.GoalAndRelationship = EntityService.QueryEntity<GoalAndRelationship>(session, sourceViewData.GoalAndRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalAndRelationship);
			}
			// The part is saved after all references are assigned, so the stored entity includes
			// the new or updated relationship.
			session.SaveOrUpdate(targetEntity);
		
		}

		protected override GoalAndUniquePart CreateEntity(RiaSession session, object parentEntity, GoalAndUniquePartViewData sourceViewData)
		{
			// The parent-based overload sets the back-reference; this overload then adds the empty
			// name and the stereotype looked up by name.
			GoalAndUniquePart newCreatedUniquePart = CreateEntity(session, parentEntity);
			newCreatedUniquePart.Name = string.Empty;
			newCreatedUniquePart.StereoType = session.GetGlobalStereoTypeByName("GoalAndLink");
			return newCreatedUniquePart;
		}

		/// <summary>
		/// Create a new instance of the specified entity.
		/// </summary>
		/// <param name="session">The session in the server used to perfom the operation in.</param>
		/// <returns>A new instance with the required initial values (references).</returns>
		protected override GoalAndUniquePart CreateEntity(RiaSession session, object parentEntity)
		{
			GoalAndUniquePart newEntity = null;
			// The first matching branch wins, so a concrete shared part is handled before the
			// general interfaces below it.
			if (parentEntity is GoalAndSharedPart)
			{
				GoalAndSharedPart goalAndSharedPart = (GoalAndSharedPart)parentEntity;
				newEntity = new GoalAndUniquePart(session);
				newEntity.PreviousGoalAndSharedPart = goalAndSharedPart;
			}
			else if (parentEntity is IAbstractSharedEdgePart)
			{
				IAbstractSharedEdgePart previousSharedPart = (IAbstractSharedEdgePart)parentEntity;
				newEntity = new GoalAndUniquePart(session);
				newEntity.Instance.PreviousSharedPart = previousSharedPart;
			}
			else if (parentEntity is IElement)
			{
				IElement deployment = (IElement)parentEntity;
				newEntity = new GoalAndUniquePart(session);
				newEntity.Instance.Parent = deployment;
			}
			else
			{
				// A wrapper is unwrapped and its inner instance is dispatched again through the
				// same type checks. A parent that matches no branch and is not a wrapper leaves
				// the result null.
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
			return newEntity;
		}

		/// <summary>
		/// The revision variant mirrors CopyFromEntity's read of values and references, but it sets
		/// no owner id and fills nothing when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(
			RiaSession session,
			GoalAndUniquePartViewData resultViewData,
			object parentEntity,
			GoalAndUniquePartRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);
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
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;

				// Simple references.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				}
				if (sourceEntity.UniqueGoalNode != null)
				{
					resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueGoalNode);
				}
				if (sourceEntity.GoalAndRelationship != null)
				{
					resultViewData.GoalAndRelationship = ViewDataServiceFactory.QueryViewData<GoalAndRelationshipViewData>(session, sourceEntity.GoalAndRelationship, newDepth, filter, grandChildCounts);
				}
			}
		}
    }
}
