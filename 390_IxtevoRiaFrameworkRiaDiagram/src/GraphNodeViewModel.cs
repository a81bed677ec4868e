using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram {
	/// <summary>
	/// Base for box-like diagram nodes. Position, size, compartment heights, attached edges,
	/// containment in regions and lanes, border placement of sub nodes, and read-only and access
	/// checks are handled here.
	/// </summary>
	public abstract class GraphNodeViewModel : ValidatingViewModel, IGraphNodeElementViewModel {

		protected GraphNodeViewModel () {
			// The handler raises follow-on notifications, so bindings to derived values such as
			// VisibleHeight and RelativeCompartmentHeightsAsArray refresh whenever one of their
			// sources changes. It also checks that coordinates and sizes stay whole numbers.
			PropertyChanged += (sender, e) => {
				// Handling of Height/VisibleHeight consistency:
				// ============================================
				// If Height or CollapsedHeight values changes, VisibleHeight is re-evaluated.
				// VisibleHeight depends also on IsExpanded - re-evaluated as well when IsExpanded changes.
				if (e.PropertyName == "RelativeCompartmentHeightsAsString") {
					FirePropertyChanged("RelativeCompartmentHeightsAsArray");
				}
				if (e.PropertyName == "Height") {
					FirePropertyChanged("VisibleHeight");
				}
				if (e.PropertyName == "CollapsedHeight") {
					FirePropertyChanged("VisibleHeight");
				}
				if (e.PropertyName == "IsExpanded") {
					FirePropertyChanged("VisibleHeight");
				}
				if (e.PropertyName == "X") {
					// X and Y may be NaN, which marks a node that has not been placed yet. The
					// constructor starts both at NaN. Width and Height must always be whole
					// numbers.
					AssertIsIntegerOrNaN(X);
				}
				if (e.PropertyName == "Y") {
					AssertIsIntegerOrNaN(Y);
				}
				if (e.PropertyName == "Width") {
					AssertIsInteger(Width);
				}
				if (e.PropertyName == "Height") {
					AssertIsInteger(Height);
				}
				// If SemanticElementId changes, the write access has to be re-evaluated.
				if (e.PropertyName == "SemanticElementId") {
					FirePropertyChanged("HasSemanticElementWriteAccessKind");
				}
			};
			// Every instance gets a fresh IntermediaryId. This lets an edge refer to a node that
			// has no EntityId yet (see IsTemporary and DoesEdgePartConnectToThis).
			IntermediaryId = Guid.NewGuid().ToString();
			// NaN means "not placed yet". Setting it here also runs the handler above, since the
			// handler was attached first.
			X = double.NaN;
			Y = double.NaN;
		}

		/// <summary>
		/// Returns the Position where horizonal and vertical line through this node cross
		/// </summary>
		public Position Middle => new Position(X + Width / 2, Y + VisibleHeight / 2);

		public abstract double X { get; set; }
		public abstract double Y { get; set; }
		public abstract double Width { get; set; }
		public abstract double Height { get; set; }

		public abstract long ZIndex { get; set; }
		public abstract string IntermediaryId { get; set; }

		// Semantic element
		public virtual EntityId SemanticElementId {
			get { return null; }
			protected set { }
		}

		/// <summary>
		/// Returns the stereotype name for this element.
		/// Typical format is: &lt;&lt;stereotype&gt;&gt;
		/// </summary>
		public virtual string StereoTypeName {
			get { return ""; }
			protected set { }
		}

		public virtual bool IsExpanded {
			get { return true;}
			set { }
		}

		double _minExpandedHeight;
		public double MinExpandedHeight {
			get { return _minExpandedHeight; }
			set {
				if (_minExpandedHeight != value) {
					_minExpandedHeight = value;
					FirePropertyChanged("MinExpandedHeight");
				}
			}
		}

		double _defaultMinExpandedHeight;
		public double DefaultMinExpandedHeight {
			get { return _defaultMinExpandedHeight; }
			set {
				if (_defaultMinExpandedHeight != value) {
					_defaultMinExpandedHeight = value;
					FirePropertyChanged("DefaultMinExpandedHeight");
				}
			}
		}

		double _minWidth;
		public double MinWidth {
			get { return _minWidth; }
			set {
				if (_minWidth != value) {
					_minWidth = value;
					FirePropertyChanged("MinWidth");
				}
			}
		}

		double _defaultMinWidth;
		public double DefaultMinWidth {
			get { return _defaultMinWidth; }
			set {
				if (_defaultMinWidth != value) {
					_defaultMinWidth = value;
					FirePropertyChanged("DefaultMinWidth");
				}
			}
		}

		double _collapsedHeight;
		public double CollapsedHeight {
			get { return _collapsedHeight; }
			set {
				if (_collapsedHeight != value) {
					_collapsedHeight = value;
					FirePropertyChanged("CollapsedHeight");
				}
			}
		}

		/// <summary>
		/// Contains the visible height of the shape: Height when expanded, CollapsedHeight when collapsed.
		/// </summary>
		public virtual double VisibleHeight {
			get {
				// When collapsed, only CollapsedHeight is shown. Middle, the overlap check and the
				// bottom-border test for sub nodes all use this value rather than Height.
				return IsExpanded ? Height : CollapsedHeight;
			}
		}

		/// <summary>
		/// This is the part of Height left for compartments below the collapsed header. For
		/// example, Height 120 with CollapsedHeight 30 gives 90.
		/// </summary>
		public double CompartmentAreaHeight => Height - CollapsedHeight;

		private double _cornerMargin = 10.0;
		public virtual double CornerMargin {
			get { return _cornerMargin; }
			set { _cornerMargin = value; }
		}

		ShapeKind _shape;
		public virtual ShapeKind Shape {
			get { return _shape; }
			set { _shape = value; }
		}

		public virtual string RelativeCompartmentHeightsAsString {
			get { return ""; }
			set { }
		}

		/// <summary>
		/// A node without an EntityId exists only in the view. Such nodes can be matched to edges
		/// only through IntermediaryId, and IsSameNode never treats them as equal to anything.
		/// </summary>
		public bool IsTemporary => EntityId == null;

		public double[] RelativeCompartmentHeightsAsArray {
			get {
				// The stored form is a space-separated list written with the invariant culture,
				// for example " 0.25 0.75". Empty entries are dropped, so the leading space
				// written by the setter is harmless.
				if (string.IsNullOrEmpty(RelativeCompartmentHeightsAsString)) {
					return new double[0];
				}
				var heights = RelativeCompartmentHeightsAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				int heightCount = heights.Length;
				var relativeCompartmentHeights = new double[heightCount];
				for (int i = 0; i < heightCount; i++) {
					relativeCompartmentHeights[i] = Convert.ToDouble(heights[i], CultureInfo.InvariantCulture);
				}
				return relativeCompartmentHeights;
			}
			// Set = e.g. only compartments (GDC)	
			set {
				// An empty array is ignored, so the existing string is kept and can't be cleared
				// through this setter.
				if (value.Length > 0) {
					string s = "";
					foreach (double d in value) {
						// The invariant culture keeps "." as the decimal separator, so the string
						// parses the same way in any locale. For example, {0.25, 0.75} becomes "
						// 0.25 0.75".
						s += " " + d.ToString(CultureInfo.InvariantCulture);
					}
					RelativeCompartmentHeightsAsString = s;
					FirePropertyChanged("RelativeCompartmentHeightsAsArray");
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		private DiagramElementList _elements = new DiagramElementList();
		public DiagramElementList Elements => _elements;

		// ============================================================
		// START OF LOCATION RELATED PROPERTIES AND METHODS
		// ============================================================

		public double DiagramRelativeX => (IsSubNode() ? ((GraphNodeViewModel)ParentViewModel).DiagramRelativeX : 0) + X;

		public double DiagramRelativeY => (IsSubNode() ? ((GraphNodeViewModel)ParentViewModel).DiagramRelativeY : 0) + Y;


		// ============================================================
		// START OF NODE RELATED EDGE PART METHODS
		// ============================================================

		public IList<GraphEdgePartViewModel> GetEdgeParts() {
			// A pseudo node already holds its connected parts, so the diagram-wide filtering is
			// skipped.
			if (this is MultiEdgePseudoNode) {
				return (this as MultiEdgePseudoNode).AllConnectedParts;
			} else {
				return GetEdgeParts<GraphEdgeViewModel>();
			}
		}

		public IList<GraphEdgePartViewModel> GetEdgeParts<TEdgeViewModelType>() where TEdgeViewModelType : GraphEdgeViewModel {
			// A node not yet attached to a diagram has no edges, so an empty list is returned
			// instead of null.
			return ParentDiagram == null ? new List<GraphEdgePartViewModel>() : GetEdgeParts(ParentDiagram.GetEdgeParts<TEdgeViewModelType>());
		}

		/// <summary>
		/// Method specialized to avoid multiple DiagramViewModel.GetEdgeParts() calls
		/// when requesting GetEdgeParts(..Link..) for all nodes.
		/// GraphEdgePartViewModel objects in "edgePartCandidates" are "pre-filtered" to contain
		/// edge parts for single generalization-relationship; generalization-relationship will use
		/// GetEdgeParts() method which calls full filtering procedure.
		/// </summary>
		/// <param name="edgePartCandidates"></param>
		/// <returns></returns>
		public IList<GraphEdgePartViewModel> GetEdgeParts(IList<GraphEdgePartViewModel> edgePartCandidates) {
			// A null candidate list falls back to the full lookup for this node.
			return edgePartCandidates == null ? GetEdgeParts() : edgePartCandidates.Where(DoesEdgePartConnectToThis).ToList();
		}

		private bool DoesEdgePartConnectToThis(GraphEdgePartViewModel edgePart) {
			var edgePartConnectsToThis = false;

			if (this is MultiEdgePseudoNode) {
				var multiEdgePseudoNode = this as MultiEdgePseudoNode;
				//
				// 1) multiPartEdgeSharedPart
				//  - case this is MultiEdgePseudoNode -> is source node for shared part and following parts
				//
				// 2) multiPartEdgeUniquePart
				//  - case this is MultiEdgePseudoNode -> is source node for following parts
				//
				if (edgePart is MultiEdgeSharedPartViewModel) {
					// A pseudo node is the source of its parent shared part and of every following
					// part. For a unique part, only the following parts count.
					edgePartConnectsToThis = (multiEdgePseudoNode.ParentSharedPart == edgePart) || multiEdgePseudoNode.FollowingParts.Contains(edgePart);
				} else if (edgePart is MultiEdgeUniquePartViewModel) {
					edgePartConnectsToThis = multiEdgePseudoNode.FollowingParts.Contains(edgePart);
				}
			} else if (edgePart is GraphEdgeViewModel) {
				var edgeViewModel = edgePart as GraphEdgeViewModel;
				// Ids are compared ignoring version, so an edge stored against an older version of
				// this node still matches. Intermediary ids cover nodes and edges that are not
				// saved yet.
				edgePartConnectsToThis =
					(edgeViewModel.SourceNodeId != null && edgeViewModel.SourceNodeId.EqualsIgnoreVersion(EntityId) ||
					edgeViewModel.TargetNodeId != null && edgeViewModel.TargetNodeId.EqualsIgnoreVersion(EntityId) ||
					edgeViewModel.SourceNodeIntermediaryId != null && edgeViewModel.SourceNodeIntermediaryId == IntermediaryId ||
					edgeViewModel.TargetNodeIntermediaryId != null && edgeViewModel.TargetNodeIntermediaryId == IntermediaryId);
			} else if (edgePart.IsTopmostSharedPart) {
				var edgeViewModel = edgePart.Edge;
				//
				// 3) multiPartEdgeSharedPart
				//  - case this is CommonNode NODE for shared part 
				//    (NOTE: when called this != edgeViewModel.Source == edgeViewModel.Target) 
				//           so case must be "this == commonNode" -> CommonNode relationship)
				//
				edgePartConnectsToThis = edgeViewModel.CommonNodeId != null && edgeViewModel.CommonNodeId.EqualsIgnoreVersion(EntityId);
			} else if (edgePart is MultiEdgeUniquePartViewModel) {
				var uniquePart = edgePart as MultiEdgeUniquePartViewModel;
				//
				// 4) multiPartEdgeUniquePart
				//  - case this is NODE for uniquePart
				//    (NOTE: uniquePart is child of shared/unique part)
				//
				edgePartConnectsToThis = (uniquePart.UniqueNodeId != null && uniquePart.UniqueNodeId.EqualsIgnoreVersion(EntityId));
			}

			return edgePartConnectsToThis;
		}

		/// <summary>
		/// Returns the containing DiagramViewModel. Binding not
		/// possible because tree cannot be navigated backwards.
		/// </summary>
		public DiagramViewModel ParentDiagram {
			get {
				if (this is MultiEdgePseudoNode) {
					// return the diagram of the parent shared part of the multi-edge
					var multiEdgePseudoNode = (MultiEdgePseudoNode)this;
					// A pseudo node has no ParentViewModel chain to the diagram, so the diagram is
					// taken from its parent shared part.
					var diagram = multiEdgePseudoNode.ParentSharedPart.ParentDiagram;
					return diagram;
				}

				if (ParentViewModel is GraphNodeViewModel) {
					// Nested nodes walk up through their parent nodes until a DiagramViewModel is
					// reached. If the chain ends without one, the result is null.
					return ((GraphNodeViewModel)ParentViewModel).ParentDiagram;
				}
				return ParentViewModel as DiagramViewModel;
			}
		}

		public bool SatisfiesNodeOverlapConstraint(List<RegionViewModel> regionsToCheck) {
			// With no regions there is nothing that could contain the node, so the constraint
			// holds.
			if (regionsToCheck.Count == 0) {
				return true;
			}
			// Set of rectangles representing Region
			var nodeView = new Rectangle(X, Y, Width, VisibleHeight);
			// Regions could be overlapping, but all containers (e.g. regions and lanes) have to contain this GraphNodeViewModel
			foreach (var region in regionsToCheck) {
				Rectangle regionView = new Rectangle(region.X, region.Y, region.DX, region.DY);
				// Only regions the node touches matter. A region it overlaps must contain it
				// completely, and so must every touched lane of that region. Touching a border
				// without being fully inside fails.
				if (regionView.IntersectsWith(nodeView, false)) {
					if (!regionView.Contains(nodeView, true)) {
						return false;
					}

					foreach (var lane in region.BottomMostChildLanes) {
						// A lane's Start is relative, so StartOffsetToDiagram converts it to
						// diagram coordinates. Vertical lanes take the region's full height, and
						// horizontal lanes take its full width.
						Rectangle laneRect = (lane.Orientation == OrientationKind.Vertical) ? new Rectangle(lane.Start + lane.StartOffsetToDiagram, region.Y, lane.Width, region.DY) : new Rectangle(region.X, lane.Start + lane.StartOffsetToDiagram, region.DX, lane.Width);
						if (laneRect.IntersectsWith(nodeView, false) && !laneRect.Contains(nodeView, true)) {
							return false;
						}
					}
				}
			}
			return true;
		}

		public bool SatisfiesNodeOverlapConstraint() {
			// This requires ParentDiagram to be non-null.
			return SatisfiesNodeOverlapConstraint(ParentDiagram.Regions.ToList());
		}

		/// <summary>
		/// For nodes that reside inside a container node (sub node), determines to which side they are located.
		/// </summary>
		/// <returns></returns>
		public Direction GetSubNodeDirection() {
			if (!IsSubNode()) {
				return Direction.Undetermined;
			}

			Position middleOfNode = GetSubNodePosition();

			return GetSubNodeDirection(middleOfNode.X, middleOfNode.Y);
		}

		/// <summary>
		/// Returns the getSubNodeDirection for the given subnode position.
		/// </summary>
		/// <param name="positionX"></param>
		/// <param name="positionY"></param>
		/// <returns></returns>
		public Direction GetSubNodeDirection(double positionX, double positionY) {
			if (!IsSubNode()) {
				return Direction.Undetermined;
			}

			var parentNode = (GraphNodeViewModel)ParentViewModel;

			// These are exact floating-point comparisons. A sub node counts as being on a side
			// only when its position sits exactly on the parent border shifted by
			// SubNodePositionOffset, which SetSubNodeOffsetPosition produces. Any other position
			// is Undetermined.
			if (positionX == (0 - SubNodePositionOffset)) {
				return Direction.Left;
			}

			if (positionX == (parentNode.Width + SubNodePositionOffset)) {
				return Direction.Right;
			}

			if (positionY == (0 - SubNodePositionOffset)) {
				return Direction.Top;
			}

			// The bottom border uses the parent's visible height, so a collapsed parent has its
			// bottom edge at CollapsedHeight.
			if (positionY == (parentNode.VisibleHeight + SubNodePositionOffset)) {
				return Direction.Bottom;
			}

			// default value when above conditions fail to match
			return Direction.Undetermined;
		}

		public virtual double SubNodePositionOffset => 0;

		public Position GetSubNodePosition() {
			if (!IsSubNode()) {
				return new Position(X, Y);
			}

			// Rounding keeps this centre comparable with the exact border tests in
			// GetSubNodeDirection. Unlike Middle, it uses Height rather than VisibleHeight.
			return new Position(Math.Round(X + Width / 2), Math.Round(Y + Height / 2));
		}

		public bool IsSubNode() {
			return ParentViewModel is GraphNodeViewModel;
		}

		public IList<GraphNodeViewModel> GetSubNodes() {
			return Elements.OfType<GraphNodeViewModel>().ToList(); ;
		}


		public void AddNode(GraphNodeViewModel nodeViewModel, string propertyName) {
			if (nodeViewModel == null) {
				throw new ArgumentNullException("nodeViewModel");
			}
			if (propertyName == null) {
				throw new ArgumentNullException("propertyName");
			}
			AddChild(nodeViewModel, propertyName);
		}

		public void RemoveNode(GraphNodeViewModel nodeViewModel) {
			if (nodeViewModel == null) {
				throw new ArgumentNullException("nodeViewModel");
			}
			RemoveChild(nodeViewModel);
		}

		public bool IsTinyNode {
			get {
				var shapeKind = Shape;
				return shapeKind == ShapeKind.SmallSquare || shapeKind == ShapeKind.SmallCircle;
			}
		}
		// Violation: Supports specific node types
		public virtual bool IsPortNode => false;

		bool _isClickTarget = true;
		public bool IsClickTarget {
			get {
				return _isClickTarget;
			}
			set {
				if (_isClickTarget != value) {
					_isClickTarget = value;
					FirePropertyChanged("IsClickTarget");
				}
			}
		}

		/// <summary>
		/// Checks whether this instance has edge between it and targetNode.
		/// </summary>
		/// <typeparam name="TEdgeViewModelType"></typeparam>
		/// <param name="targetOrSourceNode"></param>
		/// <returns></returns>
		public bool HasEdgeBetween<TEdgeViewModelType>(GraphNodeViewModel targetOrSourceNode) where TEdgeViewModelType : GraphEdgeViewModel {
			// 1) Store collection in a dictionary
			// --> Use dictionary to get objects from in memory collection (not DB access!)
			var dictionary = ParentDiagram.GetNodes().Where(n => n.EntityId != null).ToDictionary(n => n.EntityId.Id, n => n);
			// 2) link/rsh
			foreach (TEdgeViewModelType edge in ParentDiagram.GetEdges<TEdgeViewModelType>().ToList()) {
				if (!edge.IsMultiEdge) {
					// An unresolved id leaves the node null, and HasRshTo or HasRshFrom then
					// return false for that edge.
					GraphNodeViewModel sourceNode = null;
					GraphNodeViewModel targetNode = null;
					if (edge.SourceNodeId != null) {
						dictionary.TryGetValue(edge.SourceNodeId.Id, out sourceNode);
					}
					if (edge.TargetNodeId != null) {
						dictionary.TryGetValue(edge.TargetNodeId.Id, out targetNode);
					}
					if (HasRshBetween(this, targetOrSourceNode, sourceNode, targetNode)) {
						return true;
					}
					continue;
				}
				// For a multi-edge, every unique node is paired with the common node. A match in
				// either direction counts.
				var uniqueParts = edge.GetAllUniqueParts().Select(up => up.UniqueNodeId);
				dictionary.TryGetValue(edge.CommonNodeId.Id, out GraphNodeViewModel commonNode);
				foreach (var uniqueNodeId in uniqueParts) {
					dictionary.TryGetValue(uniqueNodeId.Id, out GraphNodeViewModel uniqueNode);
					if (HasRshBetween(this, targetOrSourceNode, commonNode, uniqueNode)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Checks whether this instance (treated as source) has edge to target node.
		/// </summary>
		/// <typeparam name="TEdgeViewModelType"></typeparam>
		/// <param name="targetNode"></param>
		/// <returns></returns>
		public bool HasSimpleEdgeTo<TEdgeViewModelType>(GraphNodeViewModel targetNode)
			where TEdgeViewModelType : GraphEdgeViewModel {
			return ParentDiagram.GetEdges<TEdgeViewModelType>().
					   Where(l => !l.IsMultiEdge).ToList().
					   Any(l => HasRshSourceAndTargetNode(l, this, targetNode));
		}

		public bool HasSimpleEdgeFrom<TEdgeViewModelType>(GraphNodeViewModel targetNode)
			where TEdgeViewModelType : GraphEdgeViewModel {
			return ParentDiagram.GetEdges<TEdgeViewModelType>().
					   Where(l => !l.IsMultiEdge).ToList().
					   Any(l => HasRshSourceAndTargetNode(l, targetNode, this));
		}

		/// <summary>
		/// Checks whether this instance has edge between it and targetNode (used when <see cref="GraphEdgeViewModel.IsMultiEdge"/> is false).
		/// Check relation in both directions (src -> dest and dest -> src).
		/// </summary>
		/// <typeparam name="TEdgeViewModelType"></typeparam>
		/// <param name="targetOrSourceNode"></param>
		/// <returns></returns>
		public bool HasSimpleEdgeBetween<TEdgeViewModelType>(GraphNodeViewModel targetOrSourceNode) where TEdgeViewModelType : GraphEdgeViewModel {
			var t = ParentDiagram.GetEdges<TEdgeViewModelType>().Where(l => !l.IsMultiEdge).ToList();
			// Edges are matched either by node ids, in both directions, or by the semantic
			// elements at both ends. The second test also finds edges drawn between other views of
			// the same elements.
			return t.Any(l => HasLinkBetween(l, this, targetOrSourceNode)) || t.Any(l => HasRshBetween(l, this, targetOrSourceNode));
		}

		private static bool HasLinkBetween(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return HasLinkSourceAndTargetNode(link, sourceNode, targetNode) || HasLinkSourceAndTargetNodeInversed(link, sourceNode, targetNode);
		}

		private static bool HasRshBetween(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return HasRshSourceAndTargetNode(link, sourceNode, targetNode) || HasRshSourceAndTargetNodeInversed(link, sourceNode, targetNode);
		}

		private static bool HasLinkSourceAndTargetNode(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
		}

		private static bool HasRshSourceAndTargetNode(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return link.GetSourceNode().SemanticElementId != null && link.GetSourceNode().SemanticElementId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && link.GetTargetNode().SemanticElementId != null && link.GetTargetNode().SemanticElementId.EqualsIgnoreVersion(targetNode.SemanticElementId);
		}

		private static bool HasLinkSourceAndTargetNodeInversed(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return link.SourceNodeId.EqualsIgnoreVersion(targetNode.EntityId) && link.TargetNodeId.EqualsIgnoreVersion(sourceNode.EntityId);
		}

		private static bool HasRshSourceAndTargetNodeInversed(GraphEdgeViewModel link, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
			return link.GetSourceNode().SemanticElementId != null && link.GetSourceNode().SemanticElementId.EqualsIgnoreVersion(targetNode.SemanticElementId) && link.GetTargetNode().SemanticElementId != null && link.GetTargetNode().SemanticElementId.EqualsIgnoreVersion(sourceNode.SemanticElementId);
		}

		private static bool HasRshBetween(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, GraphNodeViewModel rshSourceNode, GraphNodeViewModel rshTargetNode) {
			if (sourceNode == null || targetNode == null) {
				return false;
			}
			return HasRshTo(sourceNode, targetNode, rshSourceNode, rshTargetNode) || HasRshFrom(sourceNode, targetNode, rshSourceNode, rshTargetNode);
		}

		private static bool HasRshTo(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, GraphNodeViewModel rshSourceNode, GraphNodeViewModel rshTargetNode) {
			if (rshSourceNode == null || rshTargetNode == null) {
				return false;
			}
			// A node-id match is tried first. If it fails, the semantic elements are compared.
			// Nodes without a semantic element never match in this second test.
			if (sourceNode.EntityId.EqualsIgnoreVersion(rshSourceNode.EntityId) && targetNode.EntityId.EqualsIgnoreVersion(rshTargetNode.EntityId)) {
				return true;
			}
			return sourceNode.SemanticElementId != null && sourceNode.SemanticElementId.EqualsIgnoreVersion(rshSourceNode.SemanticElementId) && targetNode.SemanticElementId != null && targetNode.SemanticElementId.EqualsIgnoreVersion(rshTargetNode.SemanticElementId);
		}

		private static bool HasRshFrom(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, GraphNodeViewModel rshSourceNode, GraphNodeViewModel rshTargetNode) {
			if (rshSourceNode == null || rshTargetNode == null) {
				return false;
			}
			if (sourceNode.EntityId.EqualsIgnoreVersion(rshTargetNode.EntityId) && targetNode.EntityId.EqualsIgnoreVersion(rshSourceNode.EntityId)) {
				return true;
			}
			return sourceNode.SemanticElementId != null && sourceNode.SemanticElementId.EqualsIgnoreVersion(rshTargetNode.SemanticElementId) && targetNode.SemanticElementId != null && targetNode.SemanticElementId.EqualsIgnoreVersion(rshSourceNode.SemanticElementId);
		}

		public virtual void SetSubNodeOffsetPosition(DirectedSemanticPoint directedSemanticPoint) {
			SetSubNodeOffsetPosition(directedSemanticPoint.X, directedSemanticPoint.Y, directedSemanticPoint.Direction);
		}

		public virtual void SetSubNodeOffsetPosition(double xCoordinate, double yCoordinate, Direction direction) {
			int directionFactor;
			double moveByX, moveByY;

			// Top and Left move outward in the negative direction, and Right and Bottom in the
			// positive one. For example, offset 5 on the Left at x 0 gives X = -5.
			directionFactor = (direction == Direction.Top || direction == Direction.Left) ? -1 : 1;

			moveByX = (direction == Direction.Left || direction == Direction.Right) ? SubNodePositionOffset : 0d;

			moveByY = (direction == Direction.Bottom || direction == Direction.Top) ? SubNodePositionOffset : 0d;

			X = xCoordinate + (directionFactor * moveByX);
			Y = yCoordinate + (directionFactor * moveByY);
		}

		public override bool HasAccessRightsToBeListed() {
			return base.HasAccessRightsToBeListed();
		}

		bool _isVisible = true;
		public bool IsVisible {
			get { return _isVisible; }
			set {
				if (_isVisible != value) {
					_isVisible = value;
					FirePropertyChanged("IsVisible");
				}
			}
		}

		public override bool HasChangeStateAccessKind {
			get {
				return SemanticElementId != null && SemanticElementId.HasChangeStateAccessKind();
			}
		}

		public virtual bool HasSemanticElementWriteAccessKind {
			get {
				// Revision ids always count as without write access.
				if (SemanticElementId == null || SemanticElementId is RevisionEntityId) {
					return false;
				}
				return SemanticElementId.HasWriteAccessKind();
			}
		}

		protected override void AfterCopyFromViewData(ViewData viewData) {
			// After view data is copied, bindings on these values are refreshed. The
			// SemanticElementId change also triggers a re-check of
			// HasSemanticElementWriteAccessKind.
			FirePropertyChanged("SemanticElementId");
			FirePropertyChanged("IsNodeReadOnly");
		}

		public bool IsNodeReadOnly {
			get {
				// check graph element read-only
				if (EntityId != null && !EntityId.HasWriteAccessKind()) {
					return true;
				}
				// check parent diagram
				var diagram = ParentDiagram;
				if (diagram != null && diagram.EntityId != null && !diagram.EntityId.HasWriteAccessKind()) {
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// This method will fetch all compartments viewModels inside this node and order them based on the position
		/// of the compartment element. The method must be implemented since this functionality is not generic, it will
		/// differ based on needs. For shapes such as GDC, GM the UmlGdcCompartmentViewModel in the compartmentViewModels will be taken
		/// and ordered by y-position.
		/// </summary>
		/// <returns>A list of ordered compartments</returns>
		public virtual List<ICompartmentViewModel> GetCompartmentsOrderedByPosition() {
			return null;
		}

		/// <summary>
		/// Tests to see if the semantic element of this GraphNodeViewModel matches a given EntityId
		/// </summary>
		/// <param name="semanticElementId">The id we want to compare this node with</param>
		/// <returns>A boolean indicating whether the ids are the same or not</returns>
		public virtual bool SemanticElementEquals(EntityId semanticElementId) {
			if (SemanticElementId == null) {
				// Two missing semantic elements count as equal.
				return semanticElementId == null;
			}
			return semanticElementId != null && SemanticElementId.EqualsIgnoreVersion(semanticElementId);
		}

		/// <summary>
		/// Tests to see if the semantic element this GraphNodeViewModel represents is the same as another GraphNodeViewModel
		/// </summary>
		/// <param name="otherNode">The node we want to check is the same or not</param>
		/// <param name="isBetweenDiffDiagrams">Optional parameter that if true checks semantic element instead of node id</param>
		/// <returns></returns>
		public virtual bool IsSameNode(GraphNodeViewModel otherNode, bool isBetweenDiffDiagrams = true) {
			if (EntityId == null) {
				// temporary node!
				return false;
			}
			// If this node has an id but otherNode has none, the ids don't match, but the semantic
			// elements are still compared.
			var sameNode = otherNode.EntityId != null && EntityId.EqualsIgnoreVersion(otherNode.EntityId);
			if (!isBetweenDiffDiagrams) {
				// When not checking the semantic element, return the default value.
				return sameNode;
			}
			return sameNode || SemanticElementEquals(otherNode.SemanticElementId);
		}
	}
}
