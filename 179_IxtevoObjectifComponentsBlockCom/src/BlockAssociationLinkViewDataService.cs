/*
 * Maps block association links between persisted entities (or their revisions) and the view data
 * sent to clients, in both directions. Reading copies label visibility, positions, anchors,
 * waypoints and edge join kind from the link's Instance. It turns the referenced nodes, the
 * stereotype and the owning diagram into entity ids, and asks ViewDataServiceFactory for nested
 * view data for the semantic association and the three label views. Writing copies the same layout
 * fields back, resolves ids to entities, inserts or updates the nested association view data, and
 * then saves the link through the session. CreateEntity builds a new link attached to a diagram or
 * an element parent.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {

	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using vd = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using System;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

	/// <summary>
	/// Supplies the overrides the generic base class needs for the live link entity and for its
	/// revision type.
	/// </summary>
	public class BlockAssociationLinkViewDataService : EntityAndRevisionViewDataServiceBase<vd.BlockAssociationLinkViewData, BlockAssociationLink, BlockAssociationLinkRevision> {

		/// <summary>
		/// Fills resultViewData from a live link. With a null source it instead sets the owner from
		/// the parent and assigns freshly initialized nested view data for the association and the
		/// three labels.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, vd.BlockAssociationLinkViewData resultViewData, object parentEntity, BlockAssociationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {

			// If depth == 0, then Link depth should also be 0
			int relationDepth = Math.Max(0, depth - 1);

			// link is only the parent entity under another name; it is used as the parent when the
			// association view data is initialized in the null-source branch.
			object link = parentEntity;

			if (sourceEntity != null) {

				// We are getting the grand child count only if we are going to query immediate child ViewData objects
				GrandChildCounts grandChildCounts = null;
				// At any other depth grandChildCounts stays null when it is passed to the
				// association query below.
				if (depth == 1) {
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, currentEntityId);
				}

				// Layout fields are copied one to one from the link's Instance, and CopyToEntity
				// writes the same fourteen back, so a field added here must also be added there
				// and in the revision copy.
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

				//Targeting Node View.
				if (sourceEntity.TargetNode != null) {
					// Only ids are sent for the nodes. When a node is missing, the id on the view
					// data is left as it was.
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}

				//Source Node View.
				if (sourceEntity.SourceNode != null) {
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}

				//Stereotype.
				if (sourceEntity.Instance.StereoType != null) {
					// Id and name are set together, and neither is touched when the stereotype is
					// null.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The association is queried one level shallower: at depth 2 it gets 1, and at
				// depth 0 or 1 it gets 0 because relationDepth is clamped by Math.Max.
				if (sourceEntity.BlockAssociation != null) {

					//relationDepth should be employed here.
					resultViewData.BlockAssociation = ViewDataServiceFactory.QueryViewData<vd.BlockAssociationLinkSemanticViewData>(session, sourceEntity.BlockAssociation, relationDepth, filter, grandChildCounts);
				}

				// The three label views are queried from the link's Instance at the link's own
				// depth rather than relationDepth, with entityType passed through.
				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				if (sourceEntity.BlockDiagram != null) {
					// Only the owning diagram sets OwnerEntityId here. A link created under an
					// element through Instance.Parent leaves it as it was.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
			} else {

				// set the parent if exists
				if (parentEntity != null) {
					// With no entity, the parent's id is used as the owner id.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				// Empty nested view data is initialized against the parent, with the association
				// at relationDepth and the labels at depth, matching the depths used on the query
				// path.
				resultViewData.BlockAssociation = ViewDataServiceFactory.InitViewData<vd.BlockAssociationLinkSemanticViewData>(session, link, relationDepth, filter);
				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.InitViewData<LinkTargetLabelViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.InitViewData<LinkSourceLabelViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Writes client changes onto the link and saves it. Ids on the view data are resolved back
		/// to entities through the session, and the nested association is persisted before the link
		/// itself is saved.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, BlockAssociationLink targetEntity, vd.BlockAssociationLinkViewData sourceViewData) {

			if (sourceViewData.StereoTypeId == null) {
				// A missing stereotype defaults to the global one named BlockAssociationLink. The
				// id is written back into sourceViewData, so the caller's object changes too.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAssociationLink"));
			}

			// The link's Name is set to an empty string on every save, whatever the view data
			// holds.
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
			// The stereotype and both nodes are resolved from the ids on every save, not kept from
			// the entity's previous state.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.SourceNode = EntityService.QueryEntity<BlockNode>(session, sourceViewData.SourceNodeId);
			targetEntity.TargetNode = EntityService.QueryEntity<BlockNode>(session, sourceViewData.TargetNodeId);

			// A null association view data detaches the association from the link.
			if (sourceViewData.BlockAssociation == null) {
				targetEntity.BlockAssociation = null;
			} else {
				// A transient association is inserted through the factory first, and the link then
				// points at the entity loaded by the new id.
				if (sourceViewData.BlockAssociation.IsTransient) {
					EntityId newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.BlockAssociation);
					targetEntity.BlockAssociation = EntityService.QueryEntity<BlockAssociation>(session, newId);
				} else {
					// For an existing association the reference is swapped only when the link has
					// none or holds a different id. The association's own fields are updated in
					// both cases.
					if (targetEntity.BlockAssociation == null ||sourceViewData.BlockAssociation.EntityId != EntityService.GetEntityId(session, targetEntity.BlockAssociation)) {
						targetEntity.BlockAssociation = EntityService.QueryEntity<BlockAssociation>(session, sourceViewData.BlockAssociation.EntityId);
					}
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.BlockAssociation);
				}
			}
			// Saving comes last, after the association has been inserted or updated, so the link
			// is stored with its final references.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Builds a new link under the parent: a diagram owns it directly, any other element
		/// becomes the instance parent, and a wrapper is unwrapped and passed back through this
		/// method. Any other parent type yields null.
		/// </summary>
		protected override BlockAssociationLink CreateEntity(RiaSession session, object parentEntity) {

			BlockAssociationLink res = null;

			// Diagram is tested before IElement, so a parent that is both takes the diagram
			// branch.
			if (parentEntity is BlockDiagram) {
				BlockDiagram parent = (BlockDiagram)parentEntity;
				res = new BlockAssociationLink(session);
				res.BlockDiagram = parent;
			}

			else if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				res = new BlockAssociationLink(session);
				res.Instance.Parent = parent;
			}

			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The wrapped instance goes back through CreateEntity, so a wrapper around a
				// diagram or element is handled like the bare entity.
				res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// res stays null for any parent type not matched above.
			return res;
		}

		/// <summary>
		/// Mirrors CopyFromEntity for a revision, with these differences: a null revision leaves
		/// resultViewData untouched, no owner id is set from the diagram, and the label queries
		/// take no entityType.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, vd.BlockAssociationLinkViewData resultViewData, object parentEntity, BlockAssociationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter) {

			// If depth == 0, then Link depth should also be 0
			int relationDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null) {

				// We are getting the grand child counts only if we are going to query immediate child ViewData objects
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, currentEntityId);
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

				//Targeting Node View.
				if (sourceEntity.TargetNode != null) {
					resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}

				//Source Node View.
				if (sourceEntity.SourceNode != null) {
					resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}

				//Stereotype.
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.BlockAssociation != null) {

					//relationDepth should be employed here.
					resultViewData.BlockAssociation = ViewDataServiceFactory.QueryViewData<vd.BlockAssociationLinkSemanticViewData>(session, sourceEntity.BlockAssociation, relationDepth, filter, grandChildCounts);
				}

				resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, depth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}
	}
}
