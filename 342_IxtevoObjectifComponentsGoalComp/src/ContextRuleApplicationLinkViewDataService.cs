/*
 * Maps a ContextRuleApplicationLink diagram edge, or one of its revisions, to and from a view data
 * object. CopyFromEntity and CopyFromEntityRevision copy the edge's layout fields from its
 * Instance. They turn the node, stereotype and owner references into ids and fetch the linked
 * context rule application one level shallower through ViewDataServiceFactory. With no entity,
 * CopyFromEntity fills defaults from the parent instead. CopyToEntity writes the view data back,
 * resolves ids to entities, inserts or updates the linked application's view data and then saves
 * the link.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class ContextRuleApplicationLinkViewDataService : EntityAndRevisionViewDataServiceBase<ContextRuleApplicationLinkViewData, ContextRuleApplicationLink, ContextRuleApplicationLinkRevision>
	{
		/// <summary>
		/// Fills resultViewData from sourceEntity, or with defaults for a new link taken from
		/// parentEntity when sourceEntity is null.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ContextRuleApplicationLinkViewData resultViewData, object parentEntity, ContextRuleApplicationLink sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested relationship view data is queried one level shallower, and Math.Max stops it
			// going below zero: depth 3 gives 2, depth 1 gives 0, and depth 0 gives 0 rather than
			// -1.
			var remainingDepth = Math.Max(0, depth -1);

			// A new link has no stored stereotype, so it gets the id of the global stereotype
			// named ContextRuleApplicationLink.
			if (sourceEntity == null)
			{
				//this is basically a copy-paste copy, so it needs a stereotype.
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextRuleApplicationLink"));
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only at depth 1, where remainingDepth is 0, and
				// are passed to the nested query. At every other depth null is passed.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, id);
				}

				// These layout fields are copied one to one, and CopyToEntity and
				// CopyFromEntityRevision copy the same set. A new layout field has to be added in
				// all three places.
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

				// The target is PlannedSystemNode and the source is SystemContextRuleNode. A null
				// reference leaves the matching id as it was.
				if (sourceEntity.PlannedSystemNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.PlannedSystemNode);
				}

				if (sourceEntity.SystemContextRuleNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextRuleNode);
				}

				// When the instance has no stereotype, StereoTypeId stays unset here, and
				// CopyToEntity later falls back to the global default.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.ContextRuleApplication != null)
				{
					resultViewData.ContextRuleApplication = ViewDataServiceFactory.QueryViewData<ContextRuleApplicationRelationshipViewData>(session, sourceEntity.ContextRuleApplication, remainingDepth, filter, grandChildCounts);
				}

				// The label view gets the full depth and entityType, not remainingDepth, and is
				// queried even when ContextRuleApplication is null.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// The owner id comes only from the diagram. A link created under an element has no
				// SystemContextDiagram, so its OwnerEntityId is not set here.
				if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
			}
			else
			{
				// For a new link, the parent it is being created under is shown as its owner.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// Both nested view datas are initialised empty against the parent, so a new link's
				// view data always carries them.
				resultViewData.ContextRuleApplication = ViewDataServiceFactory.InitViewData<ContextRuleApplicationRelationshipViewData>(session, parentEntity, remainingDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Writes the view data onto targetEntity in this order: stereotype default, layout fields,
		/// references, linked application, then save.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ContextRuleApplicationLink targetEntity, ContextRuleApplicationLinkViewData sourceViewData)
		{
			// The default is filled in before the stereotype lookup further down, so a pasted link
			// without a stereotype still resolves to one. The incoming view data object is changed
			// as well.
			if (sourceViewData.StereoTypeId == null)
			{
				//this is basically a copy-paste copy, so it needs a stereotype.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextRuleApplicationLink"));
			}

			// The name is always cleared, whatever the view data holds.
			targetEntity.Name = String.Empty;

			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
			targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
			targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
			targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
			targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
			targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
			targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;

			// Node and stereotype references are replaced from their ids on every call, even when
			// the ids have not changed.
			targetEntity.SystemContextRuleNode = EntityService.QueryEntity<SystemContextRuleNode>(session, sourceViewData.SourceNodeId);
			targetEntity.PlannedSystemNode = EntityService.QueryEntity<PlannedSystemNode>(session, sourceViewData.TargetNodeId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// A null application on the view data detaches the current one from the link.
			if (sourceViewData.ContextRuleApplication == null)
			{
				targetEntity.ContextRuleApplication = null;
			}
			else
			{
				// A transient application does not exist yet. It is inserted first to get an id,
				// and that entity is then loaded and assigned.
				if (sourceViewData.ContextRuleApplication.IsTransient)
				{
					var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ContextRuleApplication);

					targetEntity.ContextRuleApplication = EntityService.QueryEntity<ContextRuleApplication>(session, id);
				}
				else
				{
					// The reference is reloaded only when the link has no application or points at
					// a different id. Either way, the application's own view data changes are
					// written through UpdateViewData.
					if (targetEntity.ContextRuleApplication == null || sourceViewData.ContextRuleApplication.EntityId != EntityService.GetEntityId(session, targetEntity.ContextRuleApplication))
					{
						targetEntity.ContextRuleApplication = EntityService.QueryEntity<ContextRuleApplication>(session, sourceViewData.ContextRuleApplication.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ContextRuleApplication);
				}
			}

			// Saving comes last, so every reference set above is stored together.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The parent decides ownership. A diagram becomes SystemContextDiagram, and an element
		/// becomes Instance.Parent. A wrapper is unwrapped and passed back to this method. Any
		/// other parent, including null, yields null.
		/// </summary>
		protected override ContextRuleApplicationLink CreateEntity(RiaSession session, object parentEntity)
		{
			ContextRuleApplicationLink result = null;

			var systemContextDiagram = parentEntity as SystemContextDiagram;

			if (systemContextDiagram != null)
			{
				var diagram = systemContextDiagram;
				result = new ContextRuleApplicationLink(session);
				result.SystemContextDiagram = diagram;
			}
			else
			{
				var parentEntityElement = parentEntity as IElement;

				if (parentEntityElement != null)
				{
					var element = parentEntityElement;
					result = new ContextRuleApplicationLink(session);
					result.Instance.Parent = element;
				}
				else if (parentEntity is IDomainEntityWrapper)
				{
					// The unwrapped instance goes through the same diagram and element checks. A
					// wrapper around another wrapper keeps recursing, and anything else ends as
					// null.
					result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}

			return result;
		}

		/// <summary>
		/// Same copy as CopyFromEntity, but for a revision. It has no branch for a null source,
		/// which leaves resultViewData untouched, and it sets no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ContextRuleApplicationLinkViewData resultViewData, object parentEntity, ContextRuleApplicationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			var remainingDepth = Math.Max(0, depth-1);

			if (sourceEntity != null)
			{
				// As in CopyFromEntity, the counts are gathered only at depth 1, here keyed by the
				// revision's id.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, id);
				}

				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
				resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
				resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
				resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
				resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
				resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
				resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

				if (sourceEntity.PlannedSystemNode != null)
				{
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.PlannedSystemNode);
				}

				if (sourceEntity.SystemContextRuleNode != null)
				{
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextRuleNode);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.ContextRuleApplication != null)
				{
					resultViewData.ContextRuleApplication = ViewDataServiceFactory.QueryViewData<ContextRuleApplicationRelationshipViewData>(session, sourceEntity.ContextRuleApplication, remainingDepth, filter, grandChildCounts);
				}

				// Unlike CopyFromEntity, no entityType is passed when querying the label view.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}
	}
}
