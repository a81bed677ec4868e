/*
 * Converts a derived link between two requirement nodes into RequirementDerivedLinkViewData and
 * back. Reading copies label flags, label positions and anchors, waypoints and join kind from the
 * wrapped instance. It also resolves node, stereotype and owner ids, and nests view data for the
 * link's DerivedReqRship and its edge label, built through session queries. Saved revisions are
 * read the same way without owner id or defaults. Writing resolves the stereotype, nodes and
 * relationship from ids, inserting or updating the nested relationship before saving the link.
 * CreateEntity attaches a new link to its parent by the parent's kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {

	/// <summary>
	/// Turns a stored derived link, or a saved revision of one, into the full link data for a
	/// diagram, and writes edited data back into the stored link.
	/// </summary>
	public class RequirementDerivedLinkViewDataService
		: EntityAndRevisionViewDataServiceBase<RequirementDerivedLinkViewData, RequirementDerivedLink, RequirementDerivedLinkRevision> {

		/// <summary>
		/// A null source entity means a new, unsaved link is being prepared. Defaults then come
		/// from the global stereotype of RequirementDerivedLink and the parent entity.
		/// </summary>
		protected override void CopyFromEntity(
				RiaSession session,
				RequirementDerivedLinkViewData resultViewData,
				Object parentEntity,
				RequirementDerivedLink sourceEntity,
				Type entityType,
				Int32 depth,
				IEnumerable<Filter> filter) {
			// Nested data is read one level shallower, clamped at zero: depth 2 gives 1, and
			// depths 1 and 0 both give 0, so the value never goes negative.
			Int32 childDepth = Math.Max(0, depth - 1);
			// Only the new-link branch uses this, passing the parent down to initialise the nested
			// relationship data.
			Object childParentEntity = parentEntity;
			if (sourceEntity == null) {
				// The stereotype default applies only here. A stored link without a stereotype
				// leaves StereoTypeId as it was, since the assignment below depends on one being
				// present.
				resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(RequirementDerivedLink)));
			}
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed into the nested
				// relationship query; at other depths null is passed.
				if (depth == 1) {
					EntityId entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				// Display settings are copied field by field from the wrapped instance;
				// CopyToEntity writes the same set back, so any new field belongs in both places.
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
				// A missing node leaves its id unset instead of failing, as do a missing
				// stereotype and a missing target node.
				if (sourceEntity.SourceNode != null) {
					resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
				}
				if ( sourceEntity.Instance.StereoType != null ) {
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null) {
					resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
				}
				// The derived relationship is read at childDepth with the counts from above;
				// without one, the nested property is not assigned.
				if (sourceEntity.DerivedReqRship != null) {
					resultViewData.DerivedReqRship =
							session.QueryViewData<DerivedReqRshipViewData>(
									sourceEntity.DerivedReqRship,
									childDepth,
									filter,
									grandChildCounts);
				}
				// The edge label uses the full depth, not childDepth, and also receives
				// entityType.
				resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(
						sourceEntity.Instance,
						entityType,
						depth,
						filter);
				// The requirements diagram is preferred when both owners are set; with neither
				// set, OwnerEntityId is not assigned.
				if (sourceEntity.RequirementsDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.RequirementsDiagram);
				} else if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockDiagram);
				}
			} else {
				// Without a stored link, the parent, if present, is the owner, and both nested
				// parts are built by InitViewData from the parent rather than queried.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
				resultViewData.DerivedReqRship =
						session.InitViewData<DerivedReqRshipViewData>(
								childParentEntity,
								childDepth,
								filter);
				resultViewData.LinkEdgeLabelView = session.InitViewData<LinkEdgeLabelViewData>(
						parentEntity,
						entityType,
						depth,
						filter);
			}
		}

		/// <summary>
		/// Reads a saved revision with the same field copying as CopyFromEntity, but a null
		/// revision fills nothing, no owner id is set, and the edge label query receives no entity
		/// type.
		/// </summary>
		protected override void CopyFromEntityRevision(
				RiaSession session,
				RequirementDerivedLinkViewData resultViewData,
				Object parentEntity,
				RequirementDerivedLinkRevision sourceEntity,
				Int32 depth,
				IEnumerable<Filter> filter) {
			Int32 childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// Counts again come only at depth 1, keyed by the revision's own id.
				if (depth == 1) {
					EntityId entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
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
				if (sourceEntity.SourceNode != null) {
					resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
				}
				if ( sourceEntity.Instance.StereoType != null ) {
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null) {
					resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
				}
				if (sourceEntity.DerivedReqRship != null) {
					resultViewData.DerivedReqRship =
							session.QueryViewData<DerivedReqRshipViewData>(
									sourceEntity.DerivedReqRship,
									childDepth,
									filter,
									grandChildCounts);
				}
				// The edge label keeps the unreduced depth, as in the entity case.
				resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(
						sourceEntity.Instance,
						depth,
						filter);
			}
		}

		/// <summary>
		/// Writes edited link data into the entity and saves it. A missing stereotype falls back to
		/// the global one of RequirementDerivedLink. The fallback is also written into the incoming
		/// view data.
		/// </summary>
		protected override void CopyToEntity(
				RiaSession session,
				RequirementDerivedLink targetEntity,
				RequirementDerivedLinkViewData sourceViewData) {
			// Must precede the stereotype lookup below, which reads whatever id is present by
			// then.
			if (sourceViewData.StereoTypeId == null) {
				var stereoType = session.GetGlobalStereoTypeByType(typeof(RequirementDerivedLink));
				sourceViewData.StereoTypeId = session.GetEntityId(stereoType);
			}
			
			// The link name is cleared on every save regardless of the view data.
			targetEntity.Name = "";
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
			
			// The stereotype is always reloaded from its id, so a fallback id set above reaches
			// the instance.
			targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
			// Both end nodes are reloaded from the view data ids on every save, so a changed id
			// re-points that end.
			targetEntity.TargetNode = session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode>(sourceViewData.TargetNodeId);
			targetEntity.SourceNode = session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode>(sourceViewData.SourceNodeId);
			// Null detaches the relationship; a transient one is inserted and then loaded by its
			// new id; an existing one is reloaded only when its id differs from the current
			// reference.
			if (sourceViewData.DerivedReqRship == null) {
				targetEntity.DerivedReqRship = null;
			} else if (sourceViewData.DerivedReqRship.IsTransient) {
				var entityId = session.InsertViewData(sourceViewData.DerivedReqRship);
				targetEntity.DerivedReqRship =
						session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship>(
								entityId);
			} else {
				if ( (targetEntity.DerivedReqRship == null)
						|| (sourceViewData.DerivedReqRship.EntityId != session.GetEntityId(targetEntity.DerivedReqRship)) ) {
					targetEntity.DerivedReqRship =
							session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship>(
									sourceViewData.DerivedReqRship.EntityId);
				}
				// An existing relationship's edits are written back even when the reference was
				// left unchanged.
				session.UpdateViewData(sourceViewData.DerivedReqRship);
			}
			// The link is saved only after the nested relationship has been inserted or updated.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Tests the parent's kind in a fixed order and attaches the link accordingly; when no
		/// branch matches, null is returned.
		/// </summary>
		protected override RequirementDerivedLink CreateEntity(RiaSession session, Object parentEntity) {
			RequirementDerivedLink derivedReqLink = null;
			if (parentEntity is RequirementsDiagram) {
				RequirementsDiagram reqDiagram = (RequirementsDiagram)parentEntity;
				derivedReqLink = new RequirementDerivedLink(session);
				derivedReqLink.RequirementsDiagram = reqDiagram;
			} else if ( (parentEntity != null)
					&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") ) {
				// Block diagrams are matched by full type name rather than a type test and are
				// attached through SetOwnerWrapper.
				var blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
				derivedReqLink = new RequirementDerivedLink(session);
				derivedReqLink.SetOwnerWrapper(blockDiagram);
			} else if (parentEntity is IElement) {
				IElement requirementNode = (IElement)parentEntity;
				derivedReqLink = new RequirementDerivedLink(session);
				// An element parent makes the link a child of that element instead of a diagram.
				derivedReqLink.Instance.Parent = requirementNode;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// Any other wrapper is unwrapped and the method repeats on its inner instance;
				// e.g. a wrapper around an IElement lands in the element branch.
				derivedReqLink = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return derivedReqLink;
		}
	}
}
