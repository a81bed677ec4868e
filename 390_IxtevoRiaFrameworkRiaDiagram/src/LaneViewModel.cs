/*
 * Models a lane nested inside a region or inside another lane of a diagram, with a position
 * (Start, Width) along one axis and a list of elements that mixes child lanes and references to
 * diagram nodes. Absolute positions come from walking up the parent chain and summing the region
 * coordinate and the ancestor lanes' Start values. Resize limits are computed recursively through
 * the child lane at the edge being moved, down to a leaf whose referenced nodes cap how far it may
 * shrink. Node membership is refreshed by testing node bounds against lane bounds, adding or
 * removing node references and recording them in caller-supplied sets. Sibling fitting turns a
 * resize into a batch of LaneResizeParam entries handed to the diagram's RoutingStrategy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
   public abstract class LaneViewModel : ValidatingViewModel
   {
      /// <summary>
      /// Static, so one value is shared by every lane; it is the floor for shrink deltas in
      /// GetMaxMinimizeWidthDelta and for both halves in SatisfiesSplittConstraintMinSize.
      /// </summary>
      private static double _minWidth = 50;
      private double _headerDefaultHeight = 25;
      /// <summary>
      /// Holds both child lanes and node references; ChildLanes and NodeReferences are lazy type
      /// filters over this list, so each enumeration rescans it.
      /// </summary>
      private DiagramElementList _elements = new DiagramElementList();

      protected LaneViewModel()
      {
         // The lane listens to its own notifications, so every raised change of Start or Width
         // passes the new value to AssertIsInteger.
         PropertyChanged += (sender, e) =>
                            {
                               if (e.PropertyName == "Start")
                                  AssertIsInteger(Start);
                               if (e.PropertyName == "Width")
                                  AssertIsInteger(Width);
                            };
      }

      public DiagramElementList Elements
      {
         get { return _elements; }
      }

      public IEnumerable<LaneViewModel> ChildLanes
      {
         get { return Elements.OfType<LaneViewModel>(); }
      }

      public IEnumerable<NodeReferenceViewModel> NodeReferences
      {
         get { return Elements.OfType<NodeReferenceViewModel>(); }
      }

      /// <summary>
      /// Notification is raised only when the value actually changes.
      /// </summary>
      public double HeaderDefaultHeight
      {
         get { return _headerDefaultHeight; }
         set
         {
            if (_headerDefaultHeight != value)
            {
               _headerDefaultHeight = value;
               FirePropertyChanged("HeaderDefaultHeight");
            }
         }
      }

      public long ZIndex
      {
         get { return -2; }
      }

      /// <summary>
      /// Counts only lane ancestors: a lane directly under a region or diagram is level 0, its
      /// child lane 1, a grandchild 2.
      /// </summary>
      public int ChildLevel
      {
         get
         {
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ChildLevel + 1;
            return 0;
         }
      }

      /// <summary>
      /// Setting this changes the floor for all lanes at once and raises no property change.
      /// </summary>
      public static double MinWidth
      {
         get { return _minWidth; }
         set
         {
            if (_minWidth != value)
               _minWidth = value;
         }
      }

      /// <summary>
      /// Climbs through parent lanes until it reaches a region, which supplies its own
      /// ParentDiagram, or a diagram; any other parent yields null through the as cast.
      /// </summary>
      public DiagramViewModel ParentDiagram
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (ParentViewModel as RegionViewModel).ParentDiagram;
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ParentDiagram;
            return ParentViewModel as DiagramViewModel;
         }
      }

      /// <summary>
      /// Excludes this lane's own Start: for a region at X 100 and a parent lane with Start 40, a
      /// horizontal child lane gets 100 + 40 = 140.
      /// </summary>
      public double LaneOffsetToDiagramOrigin
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return Orientation == OrientationKind.Horizontal ? (ParentViewModel as RegionViewModel).X : (ParentViewModel as RegionViewModel).Y;
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).LaneOffsetToDiagramOrigin + (ParentViewModel as LaneViewModel).Start;
            return 0;
         }
      }

      /// <summary>
      /// Start is relative to the parent along the lane's axis and Width is the extent on that
      /// axis; the bounds code uses X for horizontal lanes and Y for vertical ones.
      /// </summary>
      public abstract double Start { get; set; }
      public abstract double Width { get; set; }
      public abstract OrientationKind Orientation { get; set; }

      public RegionViewModel Region
      {
         get
         {
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).Region;
            return ParentViewModel as RegionViewModel;
         }
      }

      /// <summary>
      /// Under a region only lanes of the same Orientation count as siblings; under a lane every
      /// child lane counts. The nearest lower Start wins; null when none exists or the parent is
      /// neither type.
      /// </summary>
      public LaneViewModel PreviousSiblingLane
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (ParentViewModel as RegionViewModel).Lanes.Where(lane => lane.Orientation == Orientation && lane.Start < Start).
                                                                   OrderByDescending(l => l.Start).FirstOrDefault();
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ChildLanes.Where(lane => lane.Start < Start).
                                                                   OrderByDescending(l => l.Start).FirstOrDefault();
            return null;
         }
      }

      /// <summary>
      /// Unordered and lazily evaluated; null rather than empty when the parent is neither a region
      /// nor a lane.
      /// </summary>
      public IEnumerable<LaneViewModel> PreviousSiblingLanes
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (ParentViewModel as RegionViewModel).Lanes.Where(lane => lane.Orientation == Orientation && lane.Start < Start);
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ChildLanes.Where(lane => lane.Start < Start);
            return null;
         }
      }

      /// <summary>
      /// Adds the previous siblings of every ancestor lane up to the region; if the topmost lane is
      /// not under a region the null propagates down to every caller.
      /// </summary>
      public IEnumerable<LaneViewModel> PreviousSiblingLanesRecursiveUpStairs
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return PreviousSiblingLanes;
            if (ParentViewModel is LaneViewModel)
            {
               var upStairs = (ParentViewModel as LaneViewModel).PreviousSiblingLanesRecursiveUpStairs;
               return upStairs == null ? null : PreviousSiblingLanes.Concat(upStairs);
            }
            return null;
         }
      }

      /// <summary>
      /// Mirror of PreviousSiblingLane: the nearest sibling with a greater Start.
      /// </summary>
      public LaneViewModel FollowingSiblingLane
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (ParentViewModel as RegionViewModel).Lanes.Where(lane => lane.Orientation == Orientation && lane.Start > Start).
                                                                   OrderBy(l => l.Start).FirstOrDefault();
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ChildLanes.Where(lane => lane.Start > Start).
                                                                   OrderBy(l => l.Start).FirstOrDefault();
            return null;
         }
      }

      public IEnumerable<LaneViewModel> FollowingSiblingLanes
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (ParentViewModel as RegionViewModel).Lanes.Where(lane => lane.Orientation == Orientation && lane.Start > Start);
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).ChildLanes.Where(lane => lane.Start > Start);
            return null;
         }
      }

      public IEnumerable<LaneViewModel> FollowingSiblingLanesRecursiveUpStairs
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return FollowingSiblingLanes;
            if (ParentViewModel is LaneViewModel)
            {
               var upStairs = (ParentViewModel as LaneViewModel).FollowingSiblingLanesRecursiveUpStairs;
               return upStairs == null ? null : FollowingSiblingLanes.Concat(upStairs);
            }
            return null;
         }
      }

      /// <summary>
      /// Builds a fresh collection on each call, ordered from the outermost ancestor lane to the
      /// direct parent; empty for a lane directly under a region.
      /// </summary>
      public Collection<LaneViewModel> ParentLanes
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return new Collection<LaneViewModel>();
            if (ParentViewModel is LaneViewModel)
            {
               var parents = (ParentViewModel as LaneViewModel).ParentLanes;
               parents.Add(ParentViewModel as LaneViewModel);
               return parents;
            }
            return null;
         }
      }

      /// <summary>
      /// Returns the leaves of this lane's subtree, or the lane itself when it has no child lanes.
      /// </summary>
      public IEnumerable<LaneViewModel> BottomMostChildLanes
      {
         get
         {
            if (ChildLanes.Any())
               return ChildLanes.SelectMany(l => l.BottomMostChildLanes);

            return new Collection<LaneViewModel>{this};
         }
      }

      /// <summary>
      /// Method returnes if a Resize should resize only one axis or both axes.
      /// </summary>
      /// <param name="resizeMode">ResizeMode</param>
      public bool IsComplexLaneResize(ResizeMode resizeMode)
      {
          // True only when the resize mode's complex flag matches the lane's own axis: X for
          // horizontal lanes, Y for vertical ones.
          return (Orientation.Equals(OrientationKind.Horizontal) && resizeMode.IsComplexResizeOfX) ||
                 (Orientation.Equals(OrientationKind.Vertical) && resizeMode.IsComplexResizeOfY);
      }

      public double GetCalculatedMaxWidth(LaneViewModel affectedPreviousLane, ResizeMode inverseResizeMode, double laneOffsetToDiagramOrigin)
      {
         return GetCalculatedMaxWidth( ParentDiagram.Nodes, affectedPreviousLane, inverseResizeMode, laneOffsetToDiagramOrigin);
      }

      public double GetCalculatedMaxWidth(IEnumerable<GraphNodeViewModel> diagramNodes, LaneViewModel affectedPreviousLane, ResizeMode inverseResizeMode, double laneOffsetToDiagramOrigin)
      {
         // The upper bound grows by how far the neighbouring lane may shrink; complexity is judged
         // from the inverse mode because that neighbour is resized from the opposite edge.
         return Width + affectedPreviousLane.GetMaxMinimizeWidthDelta(diagramNodes, IsComplexLaneResize(inverseResizeMode), laneOffsetToDiagramOrigin);
      }

      public double GetCalculatedMinWidth(ResizeMode resizeMode, double laneOffsetToDiagramOrigin)
      {
         // Uses every node of the parent diagram as the candidate set.
         return GetCalculatedMinWidth(ParentDiagram.Nodes, resizeMode, laneOffsetToDiagramOrigin);
      }

   /* Calculates width so (if possible) lane contains all owned nodes, subtracting width enhancement, but not less than MinWidth
    * For height MinWidth resizing no host nodes needed
    * */

      public double GetCalculatedMinWidth(IEnumerable<GraphNodeViewModel> diagramNodes, ResizeMode resizeMode, double laneOffsetToDiagramOrigin)
      {
         var isComplexResize = IsComplexLaneResize(resizeMode);
         // Example: Width 200 and a shrink delta of 80 give a minimum width of 120.
         return Width - GetMaxMinimizeWidthDelta(diagramNodes, isComplexResize, laneOffsetToDiagramOrigin);
      }

      /// <summary>
      /// Starts from Width - MinWidth and lowers it by whatever the subtree allows. With Width 200,
      /// MinWidth 50 the start is 150; a horizontal leaf at offset 100 whose nodes reach X 220 uses
      /// 120, leaving 80, which is returned.
      /// </summary>
      public double GetMaxMinimizeWidthDelta(IEnumerable<GraphNodeViewModel> diagramNodes, bool isComplexResize, double laneOffsetToDiagramOrigin)
      {
         var currentMaximumNormalWidthDelta = MinWidth;
         var returnMinWidthDelta = Width > currentMaximumNormalWidthDelta ? Width - currentMaximumNormalWidthDelta : 0;

         // A lane already at or below MinWidth cannot shrink at all, so the node checks are
         // skipped.
         if (returnMinWidthDelta == 0)
            return 0;

         var childLanes = ChildLanes;
         if (childLanes.Any())
         {
            // Only the child at the moving edge limits shrinking: the first child by Start for a
            // complex resize, the last one otherwise.
            var lastDirectChildLane = isComplexResize ? childLanes.OrderBy(lane => lane.Start).FirstOrDefault() : childLanes.OrderByDescending(lane => lane.Start).FirstOrDefault();
            // Children measure their Start from this lane's absolute start, matching
            // LaneOffsetToDiagramOrigin.
            var childOffset = laneOffsetToDiagramOrigin + Start; 

            var childWidthDelta = lastDirectChildLane.GetMaxMinimizeWidthDelta(diagramNodes, isComplexResize, childOffset);

            if (childWidthDelta < returnMinWidthDelta)
               returnMinWidthDelta = childWidthDelta;
         }
         else
         {
            // A leaf with no referenced nodes keeps the Width - MinWidth limit.
            var assignedNodes = LaneNodes(diagramNodes);
            var laneOffset = laneOffsetToDiagramOrigin + Start;

            if (assignedNodes.Any())
            {

               // Used width runs from the fixed edge to the farthest node edge: for a complex
               // resize from the lane's end back to the smallest node coordinate, otherwise from
               // the lane start to the largest node end.
               double currentLaneUsedWidth;
               if (Orientation == OrientationKind.Horizontal)
                  currentLaneUsedWidth = isComplexResize ? laneOffset + Width - assignedNodes.Min(n => n.X) : assignedNodes.Max(n => n.X + n.Width) - laneOffset;
               else
                  currentLaneUsedWidth = isComplexResize ? laneOffset + Width - assignedNodes.Min(n => n.Y) : assignedNodes.Max(n => n.Y + n.VisibleHeight) - laneOffset;

               // Nodes reaching past the lane clamp the difference to zero instead of producing a
               // negative delta.
               var  widthDifference = Width > currentLaneUsedWidth ? Width - currentLaneUsedWidth : 0;
               if (widthDifference < returnMinWidthDelta)
                  returnMinWidthDelta = widthDifference;
            }
         }
         return returnMinWidthDelta;
      }

      /// <summary>
      /// Returns the child lanes a resize must carry along, deepest level first, followed by each
      /// higher level. Empty when delta is 0, for SimpleMove, or when the mode moves the edges
      /// across the lane's axis (Top or Bottom on a horizontal lane, Left or Right on a vertical
      /// one).
      /// </summary>
      public List<LaneViewModel> GetListOfAffectedChildLanes(double delta, ResizeMode resizeMode, int resizeLevel)
      {
         List<LaneViewModel> returnList;
         LaneViewModel childLane = null;
         var isComplexResize = false;
         if (delta != 0 && resizeMode != ResizeMode.SimpleMove &&
             !(Orientation == OrientationKind.Horizontal && (resizeMode == ResizeMode.Top || resizeMode == ResizeMode.Bottom)) &&
             !(Orientation == OrientationKind.Vertical && (resizeMode == ResizeMode.Left || resizeMode == ResizeMode.Right)))
         {
            // A complex resize is only treated as such from resizeLevel downward; shallower lanes
            // fall back to their last child.
            isComplexResize = IsComplexLaneResize(resizeMode) && ChildLevel >= resizeLevel;
            childLane = isComplexResize ? ChildLanes.OrderBy(lane => lane.Start).FirstOrDefault() : ChildLanes.OrderByDescending(lane => lane.Start).FirstOrDefault();
         }
         if (childLane != null)
         {
            returnList = childLane.GetListOfAffectedChildLanes(delta, resizeMode, resizeLevel);
            // Moving the start edge affects every child on this level, while moving the far edge
            // affects only the last child.
            if (isComplexResize)
               returnList.AddRange(ChildLanes);
            else
               returnList.Add(childLane);
         }
         else
         {
            returnList = new List<LaneViewModel>();
         }
         return returnList;
      }

      public IEnumerable<GraphNodeViewModel> LaneNodes(IEnumerable<GraphNodeViewModel> diagramNodes)
      {
         // Matches node EntityIds against reference NodeIds ignoring version; the result is lazy
         // and rescans NodeReferences for every candidate node.
         return NodeReferences.Any() ? diagramNodes.Where(n => NodeReferences.Any(r => r.NodeId.EqualsIgnoreVersion(n.EntityId))) : new Collection<GraphNodeViewModel>();
      }

      /// <summary>
      /// Concatenates this lane's nodes with those of all descendant lanes; a node referenced at
      /// several levels appears more than once.
      /// </summary>
      public IEnumerable<GraphNodeViewModel> LaneNodesRecursive(IEnumerable<GraphNodeViewModel> diagramNodes)
      {
         var nodesInThisLane = LaneNodes(diagramNodes);
         foreach (var childLane in ChildLanes)
            nodesInThisLane = nodesInThisLane.Concat(childLane.LaneNodesRecursive(diagramNodes));
         return nodesInThisLane;
      }

      /// <summary>
      /// Starts from an empty collection so an empty lanes sequence yields no nodes.
      /// </summary>
      public static IEnumerable<GraphNodeViewModel> NodesFromLanesRecursive(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<LaneViewModel> lanes)
      {
         IEnumerable<GraphNodeViewModel> laneNodes = new Collection<GraphNodeViewModel>();
         foreach (var lane in lanes)
            laneNodes = laneNodes.Concat(lane.LaneNodesRecursive(diagramNodes));
         return laneNodes;
      }

      /// <summary>
      /// The offset between the start of this lane and the start of the parent (could be a region or another lane)
      /// </summary>
      public double StartOffsetToParent
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (Orientation.Equals(OrientationKind.Horizontal) ? (ParentViewModel as RegionViewModel).X : (ParentViewModel as RegionViewModel).Y);
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).Start;
            return 0;
         }
      }

      /// <summary>
      /// The offset from the start of this lane to the origin of the diagram
      /// </summary>
      public double StartOffsetToDiagram
      {
         get
         {
            if (ParentViewModel is RegionViewModel)
               return (Orientation.Equals(OrientationKind.Horizontal) ? (ParentViewModel as RegionViewModel).X : (ParentViewModel as RegionViewModel).Y);
            if (ParentViewModel is LaneViewModel)
               return (ParentViewModel as LaneViewModel).Start + (ParentViewModel as LaneViewModel).StartOffsetToDiagram;
            return 0;
         }
      }

      /// <summary>
      /// Both helpers perform the resize themselves, so the fallback runs only when the first
      /// direction has no sibling. Returns the sibling that was resized, or null when there is
      /// none.
      /// </summary>
      public LaneViewModel FitSiblingToReplaceMe(bool tryToFitPreviousSiblingFirst)
      {
         LaneViewModel returnLane;
         if (!tryToFitPreviousSiblingFirst)
         {
            returnLane = FitFollowingSiblingToReplaceMe();
            if (returnLane == null)
               returnLane = FitPreviousSiblingToReplaceMe();
         }
         else
         {
            returnLane = FitPreviousSiblingToReplaceMe() ?? FitFollowingSiblingToReplaceMe();
         }
         return returnLane;
      }

      /// <summary>
      /// The previous sibling grows by this lane's Width at its far edge (Right or Bottom). It and
      /// its affected child lanes go to MoveResizeLanes as one batch, the sibling first.
      /// </summary>
      public LaneViewModel FitPreviousSiblingToReplaceMe()
      {
         var prevSibling = PreviousSiblingLane;
         if (prevSibling != null)
         {
            var delta = Width;
            var resizeMode = Orientation == OrientationKind.Horizontal ? ResizeMode.Right : ResizeMode.Bottom;

            var laneParamsToBeChanged = new Collection<LaneResizeParam>();
            laneParamsToBeChanged.Add(new LaneResizeParam { Lane = prevSibling, Action = ResizeAction.Resize, Mode = resizeMode, Delta = delta });
            // Passing the sibling's own ChildLevel as resizeLevel lets a complex resize apply from
            // the sibling downward.
            foreach (var childLane in prevSibling.GetListOfAffectedChildLanes(delta, resizeMode, prevSibling.ChildLevel))
            {
               laneParamsToBeChanged.Add(new LaneResizeParam{Lane = childLane, Action = ResizeAction.Resize, Mode = resizeMode, Delta = delta});
            }
            ParentDiagram.RoutingStrategy.MoveResizeLanes(laneParamsToBeChanged);
         }
         return prevSibling;
      }

      /// <summary>
      /// The following sibling receives a negative delta at its leading edge (Left or Top), so it
      /// extends back over the space this lane occupied.
      /// </summary>
      public LaneViewModel FitFollowingSiblingToReplaceMe()
      {
         var folSibling = FollowingSiblingLane;
         if (folSibling != null)
         {
            var delta = -Width;
            var resizeMode = Orientation == OrientationKind.Horizontal ? ResizeMode.Left : ResizeMode.Top;

            var laneParamsToBeChanged = new Collection<LaneResizeParam>();
            laneParamsToBeChanged.Add(new LaneResizeParam { Lane = folSibling, Action = ResizeAction.ShiftAndResize, Mode = resizeMode, Delta = delta});
            foreach (var childLane in folSibling.GetListOfAffectedChildLanes(delta, resizeMode, folSibling.ChildLevel))
            {
               // Child lanes whose Start is 0 get Resize instead of ShiftAndResize.
               ResizeAction action = (childLane.Start == 0) ? ResizeAction.Resize : ResizeAction.ShiftAndResize;
               laneParamsToBeChanged.Add(new LaneResizeParam { Lane = childLane, Action = action, Mode = resizeMode, Delta = delta });
            }
            ParentDiagram.RoutingStrategy.MoveResizeLanes(laneParamsToBeChanged);
         }
         return folSibling;

      }

      /// <summary>
      /// Returns the deepest leaf lane whose bounds fully contain the rectangle. A lane with
      /// children returns null, not itself, when none of its children contains the rectangle.
      /// </summary>
      public ViewModel GetNodeContainingLane(Rectangle nodeRectangle, RegionViewModel region, double ownerOffset)
      {
         // Example: ownerOffset 0, region X 100 and Start 40 give 140; a child with Start 10 is
         // called with ownerOffset 100, adds the parent's Start 40 as its StartOffsetToParent, and
         // lands at 150.
         var offsetToPanel = ownerOffset + StartOffsetToParent + Start;
         // Across the lane's axis the bounds span the whole region, so only the axis position
         // decides containment.
         var laneBounds = Orientation == OrientationKind.Horizontal 
            ? new Rectangle(offsetToPanel, region.Y, Width, region.DY) 
            : new Rectangle(region.X, offsetToPanel, region.DX, Width);
         if (laneBounds.Contains(nodeRectangle, false))
         {
            if (ChildLanes.Any())
            {
               foreach (var childLane in ChildLanes)
               {
                  var nodeLane = childLane.GetNodeContainingLane(nodeRectangle, region, ownerOffset + StartOffsetToParent);
                  if (nodeLane != null)
                     return nodeLane;
               }
            }
            else
            {
               return this;
            }
         }
         return null;
      }

      /// <summary>
      /// takes absolute position instead of region relative.
      /// </summary>
      /// <param name="region"></param>
      /// <param name="ownerOffset"></param>
      /// <param name="nodeRectangle"></param>
      public Rectangle GetNodeLaneSize(RegionViewModel region, double ownerOffset, Rectangle nodeRectangle)
      {
         var offsetToPanel = ownerOffset + StartOffsetToParent + Start;
         var laneBounds = Orientation == OrientationKind.Horizontal
            ? new Rectangle(offsetToPanel, region.Y, Width, region.DY)
            : new Rectangle(region.X, offsetToPanel, region.DX, Width);
         if (laneBounds.Contains(nodeRectangle, false))
         {
            if (ChildLanes.Any())
            {
               foreach (var childLane in ChildLanes)
               {
                  var nodeLane = childLane.GetNodeLaneSize(region, ownerOffset + StartOffsetToParent, nodeRectangle);
                  if (nodeLane != null)
                     return nodeLane;
               }
            }
            else
            {
               return laneBounds;
            }
         }
         return null;
      }

      /// <param name="node"></param>
      /// <param name="region"></param>
      /// <param name="ownerOffset"></param>
      /// <param name="addedNodeRefs"></param>
      /// <param name="deletedNodeRefs"></param>
      /// <returns>true if some refrence was added or deleted, false otherwise</returns>
      public bool RefreshNodeContext(GraphNodeViewModel node, RegionViewModel region, double ownerOffset, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
      {
         if (node.EntityId == null)
            return false;

         var wasSomethingUpdated = false;
         var offsetToPanel = ownerOffset + StartOffsetToParent + Start;
         // Node bounds use VisibleHeight, so the check follows the node's visible size.
         var nodeBounds = new Rectangle(node.X, node.Y, node.Width, node.VisibleHeight);
         var laneBounds = Orientation == OrientationKind.Horizontal ? new Rectangle(offsetToPanel, region.Y, Width, region.DY) : new Rectangle(region.X, offsetToPanel, region.DX, Width);
         if (laneBounds.Contains(nodeBounds, false))
         {
            if (ChildLanes.Any())
            {
               if (NodeReferences.Any())
                  wasSomethingUpdated = RemoveItemFromNodeReferences(deletedNodeRefs);
               foreach (var childLane in ChildLanes)
                  wasSomethingUpdated |= childLane.RefreshNodeContext(node, region, ownerOffset + StartOffsetToParent, addedNodeRefs, deletedNodeRefs);
            }
            else
            {
               var alreadyExists = NodeReferences.Any(n => n.NodeId.EqualsIgnoreVersion(node.EntityId));
               if (!alreadyExists)
               {
                  // The reference is created with this lane as parent, using the view model type
                  // named by the lane type's NodeReferenceContextAttribute; a result that is not a
                  // NodeReferenceViewModel adds nothing.
                  var newNodeRef = ViewModelFactory.CreateViewModel(this, EntityId, NodeReferenceCollectionVMTypeFullName) as NodeReferenceViewModel;
                  if (newNodeRef != null)
                  {
                     AddNodeReference(newNodeRef, NodeReferenceOwnerCollectionName);
                     // NodeId is set after the reference has been added to the owner collection.
                     newNodeRef.NodeId = EntityId.FromEntityId(node.EntityId);
                     wasSomethingUpdated = true;
                     if (!addedNodeRefs.Contains(newNodeRef))
                        addedNodeRefs.Add(newNodeRef);
                  }
               }
            }
         }
         else
         {
            wasSomethingUpdated |= RemoveItemFromNodeReferencesRecursive(node, deletedNodeRefs);
         }
         return wasSomethingUpdated;
      }

      public bool RemoveItemFromNodeReferencesRecursive(GraphNodeViewModel node, HashSet<NodeReferenceViewModel> deletedNodeRefs)
      {
         var wasItemRemoved = false;
         // ToList snapshots the lazy filter over Elements before RemoveNodeReference changes that
         // list.
         foreach (var noderef in NodeReferences.Where(n => n.NodeId.EqualsIgnoreVersion(node.EntityId)).ToList())
            wasItemRemoved |= RemoveNodeReference(noderef, deletedNodeRefs);

         // Snapshotted for the same reason before recursing into every child lane.
         foreach (var lane in ChildLanes.ToList())
            wasItemRemoved |= lane.RemoveItemFromNodeReferencesRecursive(node, deletedNodeRefs);

         return wasItemRemoved;
      }

      public bool RemoveItemFromNodeReferences(HashSet<NodeReferenceViewModel> deletedNodeRefs)
      {
         bool wasItemRemoved = false;
         foreach (var noderef in NodeReferences.ToList())
            wasItemRemoved |= RemoveNodeReference(noderef, deletedNodeRefs);
         return wasItemRemoved;
      }

      /// <summary>
      /// The coordinate is relative to this lane's start. The split needs more than MinWidth on
      /// both sides and no node spanning the point, checked either against this lane's nodes or
      /// against the child lane that covers the coordinate, which must be a leaf.
      /// </summary>
      public bool AreChildLanesSplittableAt(double coordinate)
      {
         if (!SatisfiesSplittConstraintMinSize(coordinate))
            return false;
         // Both ends are inclusive, so a coordinate on the border of two children matches the
         // first one in Elements order.
         var matchingChild = ChildLanes.FirstOrDefault(lane => lane.Start <= coordinate && lane.Start + lane.Width >= coordinate);
         // Example: StartOffsetToDiagram 100, Start 40 and coordinate 60 give an absolute
         // coordinate of 200.
         var absoluteCoordinate = coordinate + Start + StartOffsetToDiagram;
         if (matchingChild == null)
            return SatisfiesLaneSplittNodesOverlapConstraint(LaneNodes(ParentDiagram.Nodes), absoluteCoordinate);
         return !matchingChild.ChildLanes.Any() && matchingChild.SatisfiesSplittConstraintMinSize(coordinate - matchingChild.Start) &&
                matchingChild.SatisfiesLaneSplittNodesOverlapConstraint(matchingChild.LaneNodes(ParentDiagram.Nodes), absoluteCoordinate);
      }

      public bool SatisfiesSplittConstraintMinSize(double coordinate)
      {
         // Strict on both sides: with Width 200 and MinWidth 50, coordinate 60 passes (140 and
         // 60), while 50 or 150 fail.
         return (Width - coordinate) > MinWidth && coordinate > MinWidth;
      }

      /// <summary>
      /// Rejects the split if any node's span along the lane axis contains the coordinate; vertical
      /// lanes use VisibleHeight for the span. An empty node list passes.
      /// </summary>
      public bool SatisfiesLaneSplittNodesOverlapConstraint(IEnumerable<GraphNodeViewModel> laneNodes, double coordinate)
      {
         foreach (var node in laneNodes)
         {
            if (Orientation == OrientationKind.Horizontal)
            {
               if (Algorithm.LineContainsPoint(node.X, node.Width, coordinate))
                  return false;
            }
            else
            {
               if (Algorithm.LineContainsPoint(node.Y, node.VisibleHeight, coordinate))
                  return false;
            }
         }
         return true;
      }

      public void AddLane(LaneViewModel laneViewModel, string propertyName)
      {
         if (laneViewModel == null)
            throw new ArgumentNullException("laneViewModel");
         if (propertyName == null)
            throw new ArgumentNullException("propertyName");
         AddChild(laneViewModel, propertyName);
      }

      // ReSharper disable once UnusedMethodReturnValue.Global
      public bool RemoveLane(LaneViewModel laneViewModel)
      {
         if (laneViewModel == null)
            throw new ArgumentNullException("laneViewModel");
         return RemoveChild(laneViewModel);
      }
      public void AddNodeReference(NodeReferenceViewModel refViewModel, string propertyName)
      {
         if (refViewModel == null)
            throw new ArgumentNullException("refViewModel");
         if (propertyName == null)
            throw new ArgumentNullException("propertyName");
         AddChild(refViewModel, propertyName);
      }

      /// <summary>
      /// The reference goes into deletedNodeRefs only when RemoveChild reports success, so the set
      /// holds only references that were actually removed.
      /// </summary>
      public bool RemoveNodeReference(NodeReferenceViewModel refViewModel, HashSet<NodeReferenceViewModel> deletedNodeRefs)
      {
         if (refViewModel == null)
            throw new ArgumentNullException("refViewModel");
         if (RemoveChild(refViewModel))
         {
            deletedNodeRefs.Add(refViewModel);
            return true;
         }
         return false;
      }

      /// <summary>
      /// The concrete lane type must carry a NodeReferenceContextAttribute; First takes the first
      /// one and throws when there is none.
      /// </summary>
      protected string NodeReferenceCollectionVMTypeFullName
      {
         get { return NodeReferenceContextAttribute.GetFromType(GetType()).First().CollectionViewModelTypeFullName; }
      }

      protected string NodeReferenceOwnerCollectionName
      {
         get { return NodeReferenceContextAttribute.GetFromType(GetType()).First().OwnerPropertyName; }
      }

      /// <summary>
      /// Checks to see if lane (or its children lanes) have SemanticElementWriteAccessKind access right
      /// </summary>
      public virtual bool HasSemanticElementWriteAccessKind 
      { 
         // Base lanes report no such access; derived lanes override this.
         get { return false; }
      }

      protected override void AfterCopyFromViewData(ViewData viewData)
      {
         // IsLaneReadOnly has no setter and no field, so this notification is what makes bindings
         // read it again after view data is copied in.
         FirePropertyChanged("IsLaneReadOnly");
      }
      
      /// <summary>
      /// Read-only when the lane's own EntityId or the parent diagram's EntityId lacks write
      /// access; a null EntityId or a missing diagram counts as writable.
      /// </summary>
      public bool IsLaneReadOnly
      {
         get
         {
            //1 - if EntityId does not have WriteAccess, then return true
            if (EntityId != null && !EntityId.HasWriteAccessKind())
               return true;

            //2 - if parent diagram does not have WriteAccess, then return true
            DiagramViewModel parentDiagram = ParentDiagram;
            if (parentDiagram != null && parentDiagram.EntityId != null && !parentDiagram.EntityId.HasWriteAccessKind())
               return true;

            return false;
         }
      }
      
      /// <summary>
      /// Virtual method for ViewModels inheriting this base class. Should throw exception if lane does not have WriteAccess
      /// </summary>
      public virtual void ValidateSemanticElementWriteAccess()
      {
      }

      /// <summary>
      /// Should return EntityId of Semantic Element associated with Lane
      /// </summary>
      public virtual EntityId SemanticElementEntityId
      {
         get { return null; }
      }

   }
}
