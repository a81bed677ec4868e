/*
 * Maps activity decision nodes between their stored entity or revision and a view data object, in
 * both directions. Reading copies z-order, size, position and stereotype from the node's Instance,
 * then asks ViewDataServiceFactory for the linked semantic element one level shallower. Writing
 * copies the geometry back, resolves or inserts the semantic element, and saves the node. The two
 * CreateEntity overloads build a new node under a diagram, element or wrapped entity, and the
 * view-data overload also gives it an empty name and the global decision-node stereotype. All ids,
 * lookups and saves go through the passed RiaSession.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	public class ActivityDecisionNodeViewDataService :
		EntityAndRevisionViewDataServiceBase<ActivityDecisionNodeViewData, ActivityDecisionNode, ActivityDecisionNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityDecisionNodeViewData resultViewData,
			object parentEntity, ActivityDecisionNode sourceEntity, System.Type entityType, int depth,
			System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Each level loads one fewer level of children, clamped at zero: depth 3 gives the
			// semantic element depth 2, while depth 1 and depth 0 both give 0.
			var childDepth = System.Math.Max(0, depth - 1);
			var ownerEntity = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only computed at depth 1; at any other depth null is
				// handed to the child query.
				if (depth == 1)
				{
					var ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				// Stereotype id and name stay unset when the instance has no stereotype.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId =
						EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.ActivityElement != null)
				{
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityDecisionNodeSemanticViewData>(session,
						sourceEntity.ActivityElement, childDepth, filter, grandChildCounts);
				}

				// The owner id is taken only from the diagram, so a node attached through
				// Instance.Parent keeps whatever OwnerEntityId the view data already held.
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
			}
			else
			{
				// With no entity to read, a blank view data is prepared: the owner id comes from
				// the parent, and an initial semantic element view data is created under that same
				// parent.
				if (parentEntity != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

				resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityDecisionNodeSemanticViewData>(session,
					ownerEntity, childDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ActivityDecisionNode targetEntity, ActivityDecisionNodeViewData sourceViewData)
		{
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			// A null semantic element in the view data detaches any element from the node.
			if (sourceViewData.ActivityElement == null)
			{
				targetEntity.ActivityElement = null;
			}
			else if (sourceViewData.ActivityElement.IsTransient)
			{
				// A transient element has no entity yet, so it is inserted first and the returned
				// id is used to load the new entity and link it.
				var insertedVdEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
				targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, insertedVdEntityId);
			}
			else
			{
				// The element entity is reloaded only when the node is unlinked or linked to a
				// different id; either way the element's own fields are then written through its
				// view data service.
				if ((targetEntity.ActivityElement == null) ||
				    sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
					targetEntity.ActivityElement =
						EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
			}

			// Saving comes after the link is settled, so the node is stored with its current
			// element reference.
			session.SaveOrUpdate(targetEntity);
		}

		protected override ActivityDecisionNode CreateEntity(RiaSession session, object parentEntity, ActivityDecisionNodeViewData sourceViewData)
		{
			// The parent-based overload decides how the node is attached; this overload then sets
			// the empty name and the stereotype looked up by name.
			var entity = CreateEntity(session, parentEntity);
			entity.Name = string.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_DECISION_NODE);
			return entity;
		}

		protected override ActivityDecisionNode CreateEntity(RiaSession session, object parentEntity)
		{
			ActivityDecisionNode entity = null;
			// A diagram parent sets ActivityDiagram, an element parent sets Instance.Parent, and a
			// wrapper is unwrapped with GetInstance and dispatched again; any other parent type
			// leaves entity null.
			if (parentEntity is ActivityDiagram diagram)
			{
				entity = new ActivityDecisionNode(session);
				entity.ActivityDiagram = diagram;
			}
			else if (parentEntity is IElement element)
			{
				entity = new ActivityDecisionNode(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ActivityDecisionNodeViewData resultViewData, object parentEntity,
			ActivityDecisionNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Same read path as CopyFromEntity but for a revision: it sets no OwnerEntityId and
			// does nothing when the revision is null.
			var childDepth = System.Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.ActivityElement != null)
				{
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityDecisionNodeSemanticViewData>(session,
						sourceEntity.ActivityElement, childDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
