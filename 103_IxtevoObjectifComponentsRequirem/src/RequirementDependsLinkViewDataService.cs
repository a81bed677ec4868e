/*
 * Converts requirement dependency links, live or as revisions, into full diagram-edge view data
 * and back, and supplies such links as extra edges for block diagram windows. Reading copies edge
 * geometry and node ids, then asks the session for nested view data of the linked relationship and
 * of the edge label. Writing applies the view data to the entity, resolving ids through the
 * session and inserting or updating the nested relationship before the link itself is saved.
 * CreateEntity attaches a new link to the owner it is given. LoadExtendingEntities yields the
 * existing links of a block diagram or of a block diagram revision.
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

	public class RequirementDependsLinkViewDataService
		: EntityAndRevisionViewDataServiceBase<RequirementDependsLinkViewData, RequirementDependsLink, RequirementDependsLinkRevision> {

		protected override void CopyFromEntity(
				RiaSession session,
				RequirementDependsLinkViewData resultViewData,
				Object parentEntity,
				RequirementDependsLink sourceEntity,
				Type entityType,
				Int32 depth,
				IEnumerable<Filter> filter) {
			// The nested relationship is built one level shallower. Math.Max stops the depth at 0
			// instead of going negative: depth 3 gives 2, and both 1 and 0 give 0.
			Int32 childDepth = Math.Max(0, depth - 1);
			Object childParentEntity = parentEntity;
			// With no entity, the view data is seeded with the id of the global stereotype named
			// RequirementDependsLink, which is the same default that CopyToEntity applies when
			// StereoTypeId is null.
			if (sourceEntity == null) {
				resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("RequirementDependsLink"));
			}
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the relationship is queried at child depth 0, and the counts fetched
				// here for this link's id are handed to that query. At any other depth null is
				// passed instead.
				if (depth == 1) {
					EntityId entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
				if (sourceEntity.SourceNode != null) {
					resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
				}
				// Here the stereotype comes from the link itself, whereas the simple view service
				// reads it from the relationship.
				if ( sourceEntity.Instance.StereoType != null ) {
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null) {
					resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
				}
				if (sourceEntity.DependsReqRship != null) {
					resultViewData.DependsReqRship =
							session.QueryViewData<RequirementDependsLinkSemanticViewData>(
									sourceEntity.DependsReqRship,
									childDepth,
									filter,
									grandChildCounts);
				}
				// The edge label view is built from the link's Instance with the same depth, not
				// childDepth, together with entityType.
				resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(
						sourceEntity.Instance,
						entityType,
						depth,
						filter);
				// A requirements diagram takes precedence over a block diagram as owner. With
				// neither set, OwnerEntityId stays unset.
				if (sourceEntity.RequirementsDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.RequirementsDiagram);
				} else if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockDiagram);
				}
			} else {
				// For a new link, both nested views are still produced, through InitViewData,
				// relative to the parent. The relationship is produced at childDepth, and the
				// label is produced at the full depth.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
				resultViewData.DependsReqRship =
						session.InitViewData<RequirementDependsLinkSemanticViewData>(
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
		/// This is the revision variant. It has no branch for a null source, does not set
		/// OwnerEntityId, and calls the label query without an entity type. A null revision leaves
		/// the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(
				RiaSession session,
				RequirementDependsLinkViewData resultViewData,
				Object parentEntity,
				RequirementDependsLinkRevision sourceEntity,
				Int32 depth,
				IEnumerable<Filter> filter) {
			Int32 childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {
					EntityId entityId = session.GetEntityId(sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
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
				if (sourceEntity.DependsReqRship != null) {
					resultViewData.DependsReqRship =
							session.QueryViewData<RequirementDependsLinkSemanticViewData>(
									sourceEntity.DependsReqRship,
									childDepth,
									filter,
									grandChildCounts);
				}
				resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(
						sourceEntity.Instance,
						depth,
						filter);
			}
		}

		/// <summary>
		/// Writes the view data onto the entity and persists it. A missing StereoTypeId is first
		/// replaced with the global RequirementDependsLink stereotype's id, which also changes the
		/// view data object passed in.
		/// </summary>
		protected override void CopyToEntity(
				RiaSession session,
				RequirementDependsLink targetEntity,
				RequirementDependsLinkViewData sourceViewData) {
			if (sourceViewData.StereoTypeId == null) {
				var stereoType = session.GetGlobalStereoTypeByName("RequirementDependsLink");
				sourceViewData.StereoTypeId = session.GetEntityId(stereoType);
			}
			
			// The name is always reset to empty rather than taken from the view data.
			targetEntity.Name = "";
			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
			
			// The stereotype and both end nodes are looked up by id on every call, overwriting
			// whatever the entity held before.
			targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
			targetEntity.TargetNode = session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode>(sourceViewData.TargetNodeId);
			targetEntity.SourceNode = session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode>(sourceViewData.SourceNodeId);
			// A null relationship view clears the reference. A transient one is inserted first,
			// and its new id is then resolved into the entity. An existing one is re-resolved only
			// when its id differs from the current reference.
			if (sourceViewData.DependsReqRship == null) {
				targetEntity.DependsReqRship = null;
			} else if (sourceViewData.DependsReqRship.IsTransient) {
				var entityId = session.InsertViewData(sourceViewData.DependsReqRship);
				targetEntity.DependsReqRship =
						session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship>(
								entityId);
			} else {
				if ( (targetEntity.DependsReqRship == null)
						|| (sourceViewData.DependsReqRship.EntityId != session.GetEntityId(targetEntity.DependsReqRship)) ) {
					targetEntity.DependsReqRship =
							session.QueryEntity<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship>(
									sourceViewData.DependsReqRship.EntityId);
				}
				// The update runs even when the reference was left as it was, so edits to the
				// relationship's own fields are stored through this link.
				session.UpdateViewData(sourceViewData.DependsReqRship);
			}
			// The link is saved last, after the relationship it points to has been inserted or
			// updated.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Binds a new link to its owner according to the kind of parent. A requirements diagram
		/// sets RequirementsDiagram, a block diagram (matched by full type name) becomes the owner
		/// wrapper, and an IElement becomes the Instance's Parent. A non-null object that matches
		/// none of these and is not a domain wrapper yields null.
		/// </summary>
		protected override RequirementDependsLink CreateEntity(RiaSession session, Object parentEntity) {
			RequirementDependsLink dependsReqLink = null;
			if (parentEntity is RequirementsDiagram) {
				RequirementsDiagram reqDiagram = (RequirementsDiagram)parentEntity;
				dependsReqLink = new RequirementDependsLink(session);
				dependsReqLink.RequirementsDiagram = reqDiagram;
			} else if ( (parentEntity != null)
					&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") ) {
				var blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
				dependsReqLink = new RequirementDependsLink(session);
				dependsReqLink.SetOwnerWrapper(blockDiagram);
			} else if (parentEntity is IElement) {
				IElement requirementNode = (IElement)parentEntity;
				dependsReqLink = new RequirementDependsLink(session);
				dependsReqLink.Instance.Parent = requirementNode;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The wrapper's instance is run through the same checks again. For example, a
				// wrapper around an IElement ends in the IElement branch.
				dependsReqLink = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return dependsReqLink;
		}

		/// <summary>
		/// Yields items only for the AdditionalEdges extension point of the block diagram window
		/// view type, with each type compared by full name. The parent must be a block diagram or a
		/// block diagram revision. Each item is paired with the full RequirementDependsLinkViewData
		/// type, and the pairs are produced lazily as the caller enumerates.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter) {
			if ( (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData")
					&& (extensionPointName == "AdditionalEdges")
					&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") ) {
				AbstractDomainEntityWrapper blockDiagram = (AbstractDomainEntityWrapper)parentEntity;
				// The candidates are the diagram's child link wrappers, passed through GetItems
				// together with the filter.
				foreach (var elementWrapper in GetItems<RequirementDependsLink>(
						session,
						blockDiagram.GetDiagramChildWrappers<RequirementDependsLink>(session),
						"DiagramChildWrappers",
						filter)) {
					yield return new KeyValuePair<Object, Type>(
							elementWrapper,
							typeof(RequirementDependsLinkViewData));
				}
			}
			// A parent's type name can equal at most one of the two names, so at most one of these
			// independent blocks yields anything.
			if ( (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData")
					&& (extensionPointName == "AdditionalEdges")
					&& (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision") ) {
				AbstractDomainEntityWrapperRevision blockDiagram = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (var elementWrapper in GetItems<RequirementDependsLinkRevision>(
						session,
						blockDiagram.GetDiagramChildWrappers<RequirementDependsLinkRevision>(session),
						"DiagramChildWrappers",
						filter)) {
					yield return new KeyValuePair<Object, Type>(
							elementWrapper,
							typeof(RequirementDependsLinkViewData));
				}
			}
		}
	}
}
