/*
 * Abstract view model base for diagrams that keeps every node, region and edge in one element list
 * and derives typed views of it (nodes, regions, edges, edge parts) by filtering that list on each
 * call. On top of those views it manages z-order stacking, a cached viewport origin, zoom, the
 * current selection, the active and recently used tool state machines, and node and edge
 * visibility driven by semantic access kinds. Geometry queries build a padded bounding box and
 * find the region or lane holding a node, while routing work is handed to the RoutingStrategy a
 * derived diagram supplies. TryGetRoutingParameters splits the diagram into moving, fixed and
 * to-be-rerouted parts before a move or resize, and refuses while anything is still in the Added
 * state. Node visibility has to be computed before edge visibility, because edge flags are derived
 * from the set of visible node ids.
 */
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.RiaFramework.RiaDiagram
{
  public abstract class DiagramViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Upper cap for node z-indexes. BringToFront and ResetZIndexes never assign a value above it,
    /// and reaching it triggers a full renumbering.
    /// </summary>
    public const int MAX_ZINDEX = 32667;

    /// <summary>
    /// Single backing store for every diagram element. Nodes, Regions, GetEdges and the other
    /// getters filter it by runtime type rather than keeping separate collections.
    /// </summary>
    private DiagramElementList _elements = new DiagramElementList();

    /// <summary>
    /// New methods for zIndex
    /// </summary>
    public long GetMaxZIndex()
    {
      long maxVal = 0;
      // Appending 0 keeps Max from throwing on a diagram without nodes and makes the result at
      // least 0. For example, nodes at 4 and 9 give 9, and no nodes give 0.
      maxVal = Nodes.Select(node => node.ZIndex).Concat(new long[] { maxVal }).Max();
      return maxVal;
    }

    public int ResetZIndexes()
    {
      // Renumbers all nodes to consecutive values 0, 1, 2 and so on in their current z-order, then
      // returns the node count. The copy fixes the set of nodes being sorted while ZIndex is
      // rewritten inside the loop.
      List<GraphNodeViewModel> following = new List<GraphNodeViewModel>();
      following.AddRange(Nodes);
      IOrderedEnumerable<GraphNodeViewModel> sortedByZIndex = following.OrderBy(node => node.ZIndex);
      int newZIndex = 0;
      foreach (var item in sortedByZIndex)
      {
        // Example: z-indexes 7, 2 and 32667 sort to 2, 7, 32667 and become 0, 1, 2. newZIndex only
        // grows while below the cap, so if there are more nodes than the cap, every node past that
        // point gets MAX_ZINDEX.
        item.ZIndex = (newZIndex < MAX_ZINDEX) ? newZIndex++ : MAX_ZINDEX;
      }
      // Count() runs the ordered query again over the same node set, so it equals the number of
      // renumbered nodes.
      return sortedByZIndex.Count();
    }

    public int GetCountOfZIndexRelevantNodes()
    {
      return (0 + Nodes.Count());
    }

    public void BringToFront(GraphNodeViewModel graphNode)
    {
      long maxZIndex = GetMaxZIndex();
      // Normal case: there is still room below the cap for one more level. For example, if the
      // highest z-index is 7 and the node is at 3, the node becomes 8. A node already at 7 stays
      // unchanged, so repeated calls do not keep climbing.
      if (maxZIndex < (MAX_ZINDEX - 1))
      {
        // The ZIndex == 0 test covers the case where every node sits at 0. The maximum is then 0
        // and the node would otherwise look already on top, so it is raised to 1.
        if (graphNode.ZIndex != maxZIndex || graphNode.ZIndex == 0)
        {
          graphNode.ZIndex = maxZIndex + 1;
        }
      }
      else
      { // maxZIndex >= MAX_ZINDEX - 1, actually == but be "safe" here
        // At the cap the node is parked at MAX_ZINDEX, so ResetZIndexes sorts it after every
        // lower-valued node and gives it the highest compact index, which frees room for later
        // calls. Other nodes already at the cap keep their list order relative to it, since
        // OrderBy is stable.
        graphNode.ZIndex = MAX_ZINDEX;
        ResetZIndexes();
      }
    }

    public void BringToFront(RegionViewModel region)
    {
    }

    /// <summary>
    /// This property must be set for a derived diagram.
    /// </summary>

    public string StereoTypeName { get; protected set; }


    /// <summary>
    /// All diagram elements, i.e. nodes with optional regions as well as edges belonging to diagram nodes.
    /// </summary>
    public DiagramElementList Elements { get { return _elements; } }


    double _zoom = 1.0d;
    /// <summary>
    /// The current value of the diagram zoom browser.
    /// Zoom values of 1.0 are treated as 100% zoom.
    /// Zoom values of 1.5 are equivalent to a 150% zoom.
    /// </summary>
    public double Zoom
    {
      get { return _zoom; }
      set
      {
        // Zero, negative and unchanged values are ignored without a change notification, so the
        // zoom factor stays strictly positive.
        if (_zoom != value && value > 0.0d)
        {
          _zoom = value;
          FirePropertyChanged("Zoom");
        }
      }
    }

    public double ActualToolbarWidth { get; set; }

    Rectangle _selectRectangle = new Rectangle();
    /// <summary>
    /// Selection-Rectangle for drag and drop operations.
    /// </summary>
    public Rectangle SelectRectangle
    {
      get { return _selectRectangle; }
      set
      {
        _selectRectangle = value;
        // Every assignment notifies, even with an equal rectangle. MakeNewSelection assigns a
        // fresh empty rectangle here after each selection, so listeners hear of the reset.
        FirePropertyChanged("SelectRectangle");
      }
    }

    BaseSemanticStateMachine _activeStateMachine = null;
    public BaseSemanticStateMachine ActiveStateMachine
    {
      get { return _activeStateMachine; }

      set
      {
        _activeStateMachine = value;
        // After the machine is stored, a toolbar machine is given this diagram to compute its
        // potential click targets, while an add-edge machine computes them without arguments. Any
        // other machine, and null, only replaces the field.
        var d = _activeStateMachine as  DefaultToolbarStateMachine;
        if (d != null)
        {
          d.SetPotentialClickTargets(this);
        }
        else if (_activeStateMachine is IDiagramAddEdgeStateMachine)
        {
          ((IDiagramAddEdgeStateMachine)_activeStateMachine).SetPotentialClickTargets();
        }
      }
    }

    IList<BaseSemanticStateMachine> _recentlyUsedHandlers;
    public IList<BaseSemanticStateMachine> RecentlyUsedHandlers
    {
      get
      {
        // Created on first access, so the list exists for AddRecentlyUsedHandler and for any
        // reader.
        if (_recentlyUsedHandlers == null)
        {
          _recentlyUsedHandlers = new List<BaseSemanticStateMachine>();
        }

        return _recentlyUsedHandlers; 
      }
    }

    public void AddRecentlyUsedHandler(BaseSemanticStateMachine handler)
    {
      // An already present handler is moved to the front instead of being added twice. As long as
      // the list is only changed here, index 0 is the most recent handler and each handler appears
      // once. There is no size limit. Example: [A, B, C] with B gives [B, A, C].
      if (RecentlyUsedHandlers.Contains(handler))
      {
        RecentlyUsedHandlers.Remove(handler);
      }
      RecentlyUsedHandlers.Insert(0, handler);
    }

    IList<BaseSemanticStateMachine> _addHandlers;
    public IList<BaseSemanticStateMachine> AvailableMasterSMs
    {
      get { return _addHandlers; }
    }

    protected DiagramViewModel()
    {
      // The available master state machines are gathered once here: the default diagram handlers
      // first, then the handlers the service returns for this view model. AvailableMasterSMs
      // exposes this list without a setter.
      List<BaseSemanticStateMachine> addHandlers = new List<BaseSemanticStateMachine>();
      addHandlers.AddRange(DiagramHandlerService.GetDiagramDefaultHandlers());
      addHandlers.AddRange(DiagramHandlerService.GetDiagramAddViewModelHandlers(this));
      _addHandlers = addHandlers;
    }

    public override bool RefreshViewOnManualChildRefresh
    {
      get { return true; }
    }

    #region Convenience methods to access and modify diagram elements

    /// <summary>
    /// All nodes belonging to the diagram
    /// </summary>
    public IEnumerable<GraphNodeViewModel> Nodes
    {
      // Filtered lazily on each enumeration, so every iteration sees the element list as it is at
      // that moment. Call ToList when a stable snapshot is needed.
      get { return Elements.OfType<GraphNodeViewModel>(); }

    }

    /// <summary>
    /// All regions belonging to the diagram
    /// </summary>
    public IEnumerable<RegionViewModel> Regions
    {
      get { return Elements.OfType<RegionViewModel>(); }
    }

    /// <summary>
    /// Comupte the x-coordinate where the viewport should be positioned in theory.
    /// </summary>
    /// <returns>x-coordiante of viewport</returns>
    public virtual double CalculateViewPortX()
    {
      double x = 0.0d;

      if (Nodes.Any())
      {
        // Places the viewport 100 units left of the leftmost node. For example, nodes at X 250 and
        // 400 give 150. An empty diagram gives 0.
        x = Nodes.Min(node => node.X) - 100;
      }

      return x;
    }

    /// <summary>
    /// Comupte the y-coordiante where the viewport should be positioned in theory.
    /// </summary>
    /// <returns>y-coordiante of viewport</returns>
    public virtual double CalculateViewPortY()
    {
      double y = 0.0d;

      if (Nodes.Any())
      {
        // Same rule with a 50-unit margin above the topmost node. For example, nodes at Y 80 and
        // 300 give 30.
        y = Nodes.Min(node => node.Y) - 50;
      }
      return y;
    }


    double? _vpX;
    public double ViewportX
    {
      get
      {
        // Computed on the first read and then cached, so later node moves do not shift the
        // viewport unless a caller assigns a new value.
        if (_vpX == null)
        {
          _vpX = CalculateViewPortX();
        }

        return (double)_vpX;
      }
      set
      {
        // Comparing the nullable field with value also fires when a value is set before the first
        // read, because the field is still null then.
        if (_vpX != value)
        {
          _vpX = value;
          this.FirePropertyChanged("ViewportX");
        }
      }
    }

    double? _vpY;
    public double ViewportY
    {
      get
      {
        // Cached the same way as ViewportX: computed on the first read and kept until assigned.
        if (_vpY == null)
        {
          _vpY = CalculateViewPortY();
        }
        return (double)_vpY;
      }
      set
      {
        if (_vpY != value)
        {
          _vpY = value;
          this.FirePropertyChanged("ViewportY");
        }
      }
    }

    public List<ViewModel> SelectedElements
    {
      get { return _selectedElements; }
      // Replacing the list does not clear the IsSelected flags of the old elements.
      // MakeNewSelection only resets the flags of elements in the current list.
      set { _selectedElements = value; }
    }
    List<ViewModel> _selectedElements = new List<ViewModel>();
    public void ClearSelection()
    {
      // Selecting an empty set deselects everything and also resets SelectRectangle.
      MakeNewSelection(new ValidatingViewModel[0]);
    }

    public void MakeNewSelection(IEnumerable<ValidatingViewModel> elementsToSelect)
    {
      // Old elements are deselected before the list is cleared, otherwise their IsSelected flag
      // would stay set. An element in both the old and the new selection ends up selected, because
      // the loop below sets it again.
      SelectedElements.ForEach(e => e.IsSelected = false);
      SelectedElements.Clear();
      foreach (ValidatingViewModel sel in elementsToSelect)
      {
        SelectedElements.Add(sel);
        sel.IsSelected = true;
      }
      SelectRectangle = new Rectangle();
    }

    public virtual double InterEdgeMargin
    {
      get { return 25.0d; }
    }

    /// <summary>
    /// Get Nodes and Subnodes
    /// </summary>
    public List<GraphNodeViewModel> GetAllNodes()
    {
      // Returns the top-level nodes plus the nodes reached through GetSubNodes, as one
      // materialized list.
      return Nodes.WithChildren(n => n.GetSubNodes()).ToList();
    }

    /// <summary>
    /// Get all Nodes of the diagram, but no subnodes.
    /// </summary>
    public IList<GraphNodeViewModel> GetNodes()
    {
      return Elements.OfType<GraphNodeViewModel>().ToList();
    }
    /// <summary>
    /// Get all Nodes of the diagram, but no subnodes.
    /// </summary>
    public IList<TNodeViewModel> GetNodes<TNodeViewModel>() where TNodeViewModel : GraphNodeViewModel
    {
      return Elements.OfType<TNodeViewModel>().ToList();
    }

    public IList<GraphNodeViewModel> GetDiagramSelectedNodes()
    {
      // Keeps only selected nodes that are not subnodes. Regions and edges in the selection are
      // dropped.
      return GetSelectedChildren().OfType<GraphNodeViewModel>().Where(n => !n.IsSubNode()).ToList();
    }


    /// <summary>
    /// Get the diagram regions (unified collection)
    /// </summary>
    public IList<RegionViewModel> GetRegions()
    {
      return Elements.OfType<RegionViewModel>().ToList();
    }

    /// <summary>
    /// Get the diagram regions (unified collection)
    /// </summary>
    public IList<TRegionViewModel> GetRegions<TRegionViewModel>() where TRegionViewModel : RegionViewModel
    {
      return Elements.OfType<TRegionViewModel>().ToList();
    }

    public IList<GraphEdgeViewModel> GetEdges()
    {
      return GetEdges<GraphEdgeViewModel>();
    }

    public IList<TEdgeViewModel> GetEdges<TEdgeViewModel>() where TEdgeViewModel : GraphEdgeViewModel
    {
      return Elements.OfType<TEdgeViewModel>().ToList();
    }

    public IList<GraphEdgePartViewModel> GetEdgeParts()
    {
      return GetEdgeParts<GraphEdgeViewModel>();
    }

    public IList<GraphEdgePartViewModel> GetEdgeParts<TEdgeViewModelType>() where TEdgeViewModelType : GraphEdgeViewModel
    {
      // Plain edges are returned as themselves. Each multi-edge is replaced by its chain of shared
      // parts (the topmost part and those reached through FollowingSharedParts) plus the unique
      // parts of those shared parts. Example: a plain edge E and a multi-edge whose topmost part
      // S1 is followed by S2, with S2 holding unique parts U1 and U2, yield E, S1, S2, U1, U2. The
      // order is plain edges, then shared parts, then unique parts.
      var edges = GetEdges<TEdgeViewModelType>().ToList().Cast<GraphEdgeViewModel>().ToList();
      IList<GraphEdgeViewModel> multiEdges = edges.Where(e => e.IsMultiEdge).ToList();
      var sharedParts = multiEdges.Select(e => e.TopmostSharedPart).ToList().WithChildren(sp => sp.FollowingSharedParts).ToList();
      var uniqueParts = sharedParts.SelectMany(sp => sp.UniqueParts).ToList();
      return edges.Except(multiEdges).Cast<GraphEdgePartViewModel>().Concat(sharedParts.Cast<GraphEdgePartViewModel>()).Concat(uniqueParts.Cast<GraphEdgePartViewModel>()).ToList();
    }

    /// <summary>
    /// Create a <see cref="Rectangle"/> object of X, Y, Width, and Height dimension.
    /// It contains all diagram nodes (incl. regions) and complete edges (incl. multi-edges).
    /// </summary>
    /// <returns>The bounding rectangle</returns>
    public Rectangle GetBoundingRectangle()
    {
      var r = new Rectangle();

      // Nodes contribute their box grown by 100 on every side. Edge parts contribute each waypoint
      // as a single point. Regions contribute their exact box from X, Y, DX and DY.
      var items = GetCoordinates(GetNodes()).Concat(GetCoordinates(GetEdgeParts())).Concat(GetCoordinates(GetRegions())).ToList();

      // Example: a single node at (200, 300) with width 80 and visible height 40 gives the box
      // 100..380 by 200..440. That yields X = 100, Y = 200, Width = 280 and Height = 240.
      r.X = items.Any() ? items.Select(i => i.Left).Min() : 0.0;
      r.Y = items.Any() ? items.Select(i => i.Top).Min() : 0.0;

      // Width and height are at least 1 whenever anything exists, for example when only one
      // waypoint is present. With no items, X and Y are 0, and the fallback 0.0 - r.X gives a
      // width and height of 0.
      r.Width = items.Any() ? Math.Max(1.0, items.Select(i => i.Right).Max() - r.X) : 0.0 - r.X;
      r.Height = items.Any() ? Math.Max(1.0, items.Select(i => i.Bottom).Max() - r.Y) : 0.0 - r.Y;

      return r;
    }

    private IEnumerable<Coord> GetCoordinates(IList<GraphNodeViewModel> items)
    {
      var nodeBuffer = 100;
      foreach (var n in items)
      {
        // Uses VisibleHeight, so the box follows what is currently shown of the node.
        Coord c = new Coord(n.X - nodeBuffer, n.Y - nodeBuffer, n.X + n.Width + nodeBuffer, n.Y + n.VisibleHeight + nodeBuffer);
        yield return c;
      }
    }

    private IEnumerable<Coord> GetCoordinates(IList<GraphEdgePartViewModel> items)
    {
      foreach (var pos in items.SelectMany(e => e.WaypointsAsArray))
      {
        yield return new Coord(pos.X, pos.Y);
      }
    }

    private IEnumerable<Coord> GetCoordinates(IList<RegionViewModel> items)
    {
      return items.Select(item => new Coord(item.X, item.Y, item.X + item.DX, item.Y + item.DY));
    }

    private class Coord
    {
      /// <summary>
      /// Point form: left equals right and top equals bottom, so a waypoint enters the min and max
      /// checks as a zero-sized box.
      /// </summary>
      public Coord(double left, double top)
      {
        Left = left;
        Right = left;
        Top = top;
        Bottom = top;
      }

      public Coord(double left, double top, double right, double bottom)
      {
        Left = left;
        Right = right;
        Top = top;
        Bottom = bottom;
      }

      public double Left { get; set; }
      public double Top { get; set; }
      public double Right { get; set; }
      public double Bottom { get; set; }
    }

    /// <summary>
    /// Create an extended rectangle object. Sometimes, reserving space before and after
    /// the bounding rectangle may be desirable.
    /// </summary>
    /// <returns>The bounding rectangle with enough space around it for edge routing</returns>
    public Rectangle GetBoundingRectangleWithClearance()
    {
      var p = GetBoundingRectangle();
      p.X = p.X - 0;
      p.Y = p.Y - 0;
      p.Width = p.Width + 0;
      p.Height = p.Height + 0;
      return p;
    }

    public void RouteLinksAndInitAllLabels(IEnumerable<GraphEdgeViewModel> links)
    {
      // Every edge in the batch is flagged before any is routed. While RouteNewEdge runs for one
      // edge, the edges not yet processed still carry IsCurrentlyBeingRouted. Each flag is cleared
      // right after that edge's labels are initialized. links is enumerated twice, so a lazily
      // built sequence must yield the same edge objects both times.
      foreach (var edge in links)
      {
        edge.IsCurrentlyBeingRouted = true;
      }

      foreach (var edge in links)
      {
        RoutingStrategy.RouteNewEdge(edge);
        RoutingStrategy.InitAllLabels(edge);
        edge.IsCurrentlyBeingRouted = false;
      }
    }

    public abstract string DiagramDescription { get; set; }

    public abstract IRoutingStrategy RoutingStrategy { get; }

    /// <summary>
    /// Place a node in pre-definied position starting from a fixed node direction point
    ///  ------------
    /// |            |
    /// |    Fixed   | Ea
    /// |            |
    ///  ------------
    ///   /        \
    /// Node    Node        
    ///   \        /
    ///  ------------
    /// |            |
    /// |     Za     |
    /// |            |
    ///  ------------
    /// </summary>
    public void PlaceNodeOnOpenPosition(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace, Direction direction)
    {
      // Both nodes are checked here. Interpreting direction and computing the position are left to
      // RoutingStrategy.
      if (fixedNode == null)
      {
        throw new ArgumentNullException("fixedNode");
      }
      if (nodeToPlace == null)
      {
        throw new ArgumentNullException("nodeToPlace");
      }
      //Computes the position of the node to move
      RoutingStrategy.PlaceNodeRelativeToFixedNode(fixedNode, nodeToPlace, direction);
    }

    /// <summary>
    /// Searches all possible lanes for a given node. If there are more than one this function makes a selection based on the priority
    /// if none is found return null
    /// </summary>
    /// <param name="node">The node for look up</param>
    /// <param name="laneFullTypeName">The lane semantic type</param>
    /// <returns>The lane view model containing the node</returns>
    public LaneViewModel GetNodeContainingLane(GraphNodeViewModel node, string laneFullTypeName)
    {
      // Matches the exact runtime type name, so a lane of a derived type does not match its base
      // type's name. The first match in list order is returned, or null if none matches.
      return this.GetNodeContainingRegionOrLane(node).OfType<LaneViewModel>().FirstOrDefault(l => (l.GetType().FullName == laneFullTypeName));
    }

    public TLaneViewModel GetNodeContainingLane<TLaneViewModel>(GraphNodeViewModel node) where TLaneViewModel : LaneViewModel
    {
      // Unlike the name-based overload, OfType also matches subclasses of TLaneViewModel.
      return this.GetNodeContainingRegionOrLane(node).OfType<TLaneViewModel>().FirstOrDefault();
    }

    /// <summary>
    /// Searches all possible regions and lanes for a given node.
    /// If none is found an empty list is returned.
    /// </summary>
    /// <param name="node">The node for look up</param>
    /// <returns>The regions and lanes containing the node</returns>
    public List<ViewModel> GetNodeContainingRegionOrLane(GraphNodeViewModel node)
    {
      // The node's box uses VisibleHeight, so only the shown part of the node is tested against
      // regions and lanes.
      Rectangle nodeRectangle = new Rectangle(node.X, node.Y, node.Width, node.VisibleHeight);
      return GetNodeContainingRegionOrLane(nodeRectangle);
    }

    public List<ViewModel> GetNodeContainingRegionOrLane(Rectangle nodeRectangle)
    {
      // Regions are asked in element-list order, and the first one reporting a non-empty result
      // wins. Later regions are not consulted, so a node that several regions would report is
      // attributed only to the earliest.
      foreach (RegionViewModel curRegion in Regions.ToList())
      {
        List<ViewModel> lanes = curRegion.GetNodeContainingRegionOrLanes(nodeRectangle);
        if (lanes.Count > 0)
        {
          return lanes;
        }
      }
      return new List<ViewModel>();
    }

    /// <summary>
    /// Searches all possible lanes for a given node. If there are more than one this function makes a selection based on the priority
    /// if none is found return null
    /// </summary>
    /// <param name="node">The node for look up</param>
    /// <returns>The X, Y positions and the width of the region or lane or null</returns>
    public Rectangle GetNodeRegionOrLaneSize(GraphNodeViewModel node)
    {
      Rectangle nodeRectangle = new Rectangle(node.X, node.Y, node.Width, node.VisibleHeight);
      // Same first-match scan as GetNodeContainingRegionOrLane, returning the first non-null size,
      // or null when no region reports one.
      foreach (RegionViewModel curRegion in Regions.ToList())
      {
        Rectangle nodeContainerSize = curRegion.GetNodeRegionOrLaneSize(nodeRectangle);
        if (nodeContainerSize != null)
        {
          return nodeContainerSize;
        }
      }
      return null;
    }

    public List<ViewModel> RefreshNodeContext(List<ViewModel> changedRegionsAndNodes, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
    {
      //split regions and nodes into lists
      List<GraphNodeViewModel> changedNodes = changedRegionsAndNodes.OfType<GraphNodeViewModel>().ToList();
      List<RegionViewModel> changedRegions = changedRegionsAndNodes.OfType<RegionViewModel>().ToList();
      List<RegionViewModel> regionsToValidate;
      List<GraphNodeViewModel> nodesToValidate;

      // Chooses what to recheck from what changed. If both nodes and regions changed, all regions
      // are checked against all nodes. If only nodes changed, all regions are checked against the
      // changed nodes, since a moved node may fall into any region. If only regions changed, the
      // changed regions are checked against all nodes. If nothing changed, both lists are empty
      // and so is the result.
      if (changedNodes.Count > 0)
      {
        if (changedRegions.Count > 0)
        {
          regionsToValidate = Regions.ToList();
          nodesToValidate = Nodes.ToList();
        }
        else
        {
          regionsToValidate = Regions.ToList();
          nodesToValidate = changedNodes;
        }
      }
      else
      {
        if (changedRegions.Count > 0)
        {
          regionsToValidate = changedRegions;
          nodesToValidate = Nodes.ToList();
        }
        else
        {
          regionsToValidate = new List<RegionViewModel>();
          nodesToValidate = new List<GraphNodeViewModel>();
        }
      }
      return RefreshNodeContext(regionsToValidate, nodesToValidate, addedNodeRefs, deletedNodeRefs);
    }

    public List<ViewModel> RefreshNodeContext(HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
    {
      // Full recheck of every region against every node.
      return RefreshNodeContext(Regions.ToList(), Nodes.ToList(), addedNodeRefs, deletedNodeRefs);
    }
    public List<ViewModel> RefreshNodeContext(List<RegionViewModel> regionsToValidate, List<GraphNodeViewModel> nodesToValidate, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
    {
      // Only regions whose own RefreshNodeContext reports a change are collected. Nodes are passed
      // in but never appear in the returned list.
      List<ViewModel> updatedRAndNs = new List<ViewModel>();
      //iterate all regions
      foreach (RegionViewModel region in regionsToValidate)
      {
        //nodes knows them self where they fits.
        if (region.RefreshNodeContext(nodesToValidate, addedNodeRefs, deletedNodeRefs))
        {
          //updated RnN
          updatedRAndNs.Add(region);
        }
      }

      return updatedRAndNs;
    }

    public bool TryGetRoutingParameters(RegionViewModel regionToMove, ResizeMode resizeMode, out RoutingParam routingParam)
    {
      // Moving a region moves all nodes reported by RegionNodesRecursive together with the region
      // itself.
      return TryGetRoutingParameters(d => regionToMove.RegionNodesRecursive, d => new RegionViewModel[] { regionToMove }, resizeMode, new List<GraphEdgePartViewModel>(), out routingParam);
    }

    public bool TryGetRoutingParameters(GraphNodeViewModel nodeToMove, ResizeMode resizeMode, out RoutingParam routingParam)
    {
      return TryGetRoutingParameters(d => new GraphNodeViewModel[] { nodeToMove }, d => new List<RegionViewModel>(), resizeMode, new List<GraphEdgePartViewModel>(), out routingParam);
    }

    public bool TryGetRoutingParameters(GraphNodeViewModel nodeToMove, ResizeMode resizeMode, IList<GraphEdgePartViewModel> parentEdgesToMove, out RoutingParam routingParam)
    {
      return TryGetRoutingParameters(d => new GraphNodeViewModel[] { nodeToMove }, d => new List<RegionViewModel>(), resizeMode, parentEdgesToMove, out routingParam);
    }

    public bool TryGetRoutingParameters(IEnumerable<GraphNodeViewModel> nodesToMove, ResizeMode resizeMode, out RoutingParam routingParam)
    {
      return TryGetRoutingParameters(d => nodesToMove, d => new List<RegionViewModel>(), resizeMode, new List<GraphEdgePartViewModel>(), out routingParam);
    }

    public bool TryGetRoutingParameters(IEnumerable<GraphNodeViewModel> nodesToMove, IEnumerable<RegionViewModel> regionsToMove, ResizeMode resizeMode, out RoutingParam routingParam)
    {
      return TryGetRoutingParameters(d => nodesToMove, d => regionsToMove, resizeMode, new List<GraphEdgePartViewModel>(), out routingParam);
    }

    public bool TryGetRoutingParameters(Func<DiagramViewModel, IEnumerable<GraphNodeViewModel>> nodesToMoveGetter, Func<DiagramViewModel, IEnumerable<RegionViewModel>> regionsToMoveGetter, ResizeMode resizeMode, IList<GraphEdgePartViewModel> parentEdgesToMove, out RoutingParam routingParam)
    {
      // routingParam stays null whenever false is returned.
      routingParam = null;
      List<GraphEdgePartViewModel> parentEdgesToMoveList = parentEdgesToMove.ToList();

      List<RegionViewModel> regions = Regions.ToList();
      // Nodes include subnodes here, so a subnode still in the Added state also makes the call
      // return false.
      List<GraphNodeViewModel> nodes = Nodes.WithChildren(node => node.GetSubNodes()).ToList();
      List<GraphEdgePartViewModel> edgeParts = GetEdgeParts().ToList();



      //This whole if is kind of a work around for some routing issues with multi edges. Need to changed this.
      if (regions.Any(n => n.ViewModelState == ViewModelState.Added) ||
         nodes.Any(n => n.ViewModelState == ViewModelState.Added) ||
         edgeParts.Any(n => n.ViewModelState == ViewModelState.Added))
      {
        return false;
      }

      // The getters run only after the Added check, and receive this diagram as their argument.
      List<RegionViewModel> regionsToMove = regionsToMoveGetter(this).ToList();
      List<GraphNodeViewModel> nodesToMove = nodesToMoveGetter(this).ToList();

      List<GraphNodeViewModel> subNodesToMove = new List<GraphNodeViewModel>();
      // Collects one level of subnodes per moving node through GetSubNodes. A node appearing in
      // several subnode lists is kept more than once.
      foreach (GraphNodeViewModel node in nodesToMove)
      {
        subNodesToMove = subNodesToMove.Concat(node.GetSubNodes()).ToList();
      }
      // Only SimpleMove carries edge parts along unchanged, namely those lying wholly inside the
      // moving group. Any other resize mode moves no edge parts, so edges between moving nodes are
      // rerouted as well.
      List<GraphEdgePartViewModel> edgePartsToMove = resizeMode == ResizeMode.SimpleMove ? GetEdgePartsWithinNodeGroup(nodesToMove.Concat(subNodesToMove).ToList(), edgeParts) : new List<GraphEdgePartViewModel>();

      List<RegionViewModel> fixedRegions = regions.Except(regionsToMove).ToList();
      List<GraphNodeViewModel> fixedNodes = nodes.Except(nodesToMove.Concat(subNodesToMove)).ToList();
      // Fixed edge parts are the parts lying wholly among fixed nodes, chosen from the parts that
      // are not already moving.
      List<GraphEdgePartViewModel> fixedEdgeParts = GetEdgePartsWithinNodeGroup(fixedNodes, edgeParts.Except(edgePartsToMove).ToList());

      // Everything else, apart from the parent edges being moved, is rerouted. Example: nodes A,
      // B, C with edges A-B and B-C. A SimpleMove of A and B moves A-B with them, leaves C fixed
      // without fixed edges, and reroutes B-C. Moving only A instead keeps B-C fixed and reroutes
      // A-B.
      List<GraphEdgePartViewModel> edgePartsToRoute = edgeParts.Except(fixedEdgeParts.Concat(edgePartsToMove).Concat(parentEdgesToMoveList)).ToList();

      routingParam = new RoutingParam
      {
        SubNodesToMove = subNodesToMove,
        ParentEdgePartsToMove = parentEdgesToMoveList,
        FixedNodes = fixedNodes,
        FixedEdgeParts = fixedEdgeParts,
        NodesToMove = nodesToMove,
        EdgePartsToMove = edgePartsToMove,
        EdgePartsToRoute = edgePartsToRoute,
        FixedRegions = fixedRegions,
        RegionsToMove = regionsToMove,
        ResizeMode = resizeMode
      };

      return true;

    }

    /// <summary>
    /// Return all recursive or non-recursive edge parts wich are in the given node group. In case you want to use recursive
    /// edges, do not add sub node's to the node group. Just use the main nodes. (if you had subnodes added in place of its 
    /// parent, the edge part wouldn't be found!
    /// </summary>
    internal static List<GraphEdgePartViewModel> GetEdgePartsWithinNodeGroup(List<GraphNodeViewModel> nodeGroup, List<GraphEdgePartViewModel> allEdgePartCandidates)
    {
      List<GraphEdgePartViewModel> edgeParts = new List<GraphEdgePartViewModel>();
      // An empty group or an empty candidate list gives an empty result without building the
      // lookups.
      if (nodeGroup.Count == 0 || allEdgePartCandidates.Count == 0)
      {
        return edgeParts;
      }

      // Regular nodes are indexed by ViewDataId, skipping duplicates. Multi-edge pseudo nodes are
      // indexed by the shared part they belong to. Dictionary.Add throws if two pseudo nodes in
      // the group have the same parent shared part.
      Dictionary<ViewDataId, GraphNodeViewModel> groupAllNodes = new Dictionary<ViewDataId, GraphNodeViewModel>();
      Dictionary<MultiEdgeSharedPartViewModel, MultiEdgePseudoNode> groupPseudoNodes = new Dictionary<MultiEdgeSharedPartViewModel, MultiEdgePseudoNode>();
      foreach (GraphNodeViewModel node in nodeGroup)
      {
        MultiEdgePseudoNode multiEdgePseudoNode = node as MultiEdgePseudoNode;
        if (multiEdgePseudoNode != null)
        {
          groupPseudoNodes.Add(multiEdgePseudoNode.ParentSharedPart, multiEdgePseudoNode);
        }
        else if (!groupAllNodes.Keys.Contains(node.ViewDataId))
        {
          groupAllNodes.Add(node.ViewDataId, node);
        }
      }

      // With no regular node in the group the result is empty, whatever pseudo nodes the group
      // holds.
      if (groupAllNodes.Count == 0)
      {
        return edgeParts;
      }

      foreach (var allEdgePartCandidate in allEdgePartCandidates)
      {
        // A plain edge matches when both its source node and its target node are in the group.
        if (allEdgePartCandidate is GraphEdgeViewModel)
        {
          var graphEdge = allEdgePartCandidate.Edge;
          if (groupAllNodes.ContainsKey(graphEdge.GetSourceNode().ViewDataId) && groupAllNodes.ContainsKey(graphEdge.GetTargetNode().ViewDataId))
          {
            edgeParts.Add(allEdgePartCandidate);
          }
        }
        else if (allEdgePartCandidate.IsTopmostSharedPart)
        {
          // The topmost shared part matches when the edge's common node and the pseudo node of
          // this part are both in the group.
          if (groupAllNodes.ContainsKey(allEdgePartCandidate.Edge.GetCommonNode().ViewDataId) && groupPseudoNodes.ContainsKey((MultiEdgeSharedPartViewModel)allEdgePartCandidate))
          {
            edgeParts.Add(allEdgePartCandidate);
          }
        }
        else if (allEdgePartCandidate is MultiEdgeSharedPartViewModel)
        {
          MultiEdgeSharedPartViewModel multiedgeSharedPart = allEdgePartCandidate as MultiEdgeSharedPartViewModel;
          // A following shared part matches when the pseudo nodes of the previous shared part and
          // of this part are both in the group.
          if (groupPseudoNodes.ContainsKey(multiedgeSharedPart.PreviousSharedPart) && groupPseudoNodes.ContainsKey(multiedgeSharedPart))
          {
            edgeParts.Add(allEdgePartCandidate);
          }
        }
        else if (allEdgePartCandidate is MultiEdgeUniquePartViewModel)
        {
          MultiEdgeUniquePartViewModel multiedgeUniquePart = allEdgePartCandidate as MultiEdgeUniquePartViewModel;
          // A unique part matches when the pseudo node of its previous shared part and its unique
          // node are both in the group.
          if (groupPseudoNodes.ContainsKey(multiedgeUniquePart.PreviousSharedPart) && groupAllNodes.ContainsKey(multiedgeUniquePart.GetUniqueNode().ViewDataId))
          {
            edgeParts.Add(allEdgePartCandidate);
          }
        }
      }
      return edgeParts;
    }
    #endregion

    #region 
    public virtual NodeAlignmentKind SupportedNodeDistributionOrAlignmentModes { get { return NodeAlignmentKind.All; } }
    #endregion

    #region Add Node and Edge
    public void AddNode(GraphNodeViewModel nodeViewModel, string propertyName)
    {
      if (nodeViewModel == null)
      {
        throw new ArgumentNullException("nodeViewModel");
      }
      if (propertyName == null)
      {
        throw new ArgumentNullException("propertyName");
      }

      // Both arguments are required. The node is handed to the inherited AddChild under the given
      // property name, and edges and regions below follow the same pattern.
      AddChild(nodeViewModel, propertyName);
    }

    public void RemoveNode(GraphNodeViewModel nodeViewModel)
    {
      if (nodeViewModel == null)
      {
        throw new ArgumentNullException("nodeViewModel");
      }

      RemoveChild(nodeViewModel);
    }

    public void AddEdge(GraphEdgeViewModel edgeViewModel, string propertyName)
    {
      if (edgeViewModel == null)
      {
        throw new ArgumentNullException("edgeViewModel");
      }
      if (propertyName == null)
      {
        throw new ArgumentNullException("propertyName");
      }
      AddChild(edgeViewModel, propertyName);
    }

    public void RemoveEdge(GraphEdgeViewModel edgeViewModel)
    {
      if (edgeViewModel == null)
      {
        throw new ArgumentNullException("edgeViewModel");
      }

      RemoveChild(edgeViewModel);
    }

    public void AddRegion(RegionViewModel regionViewModel, string propertyName)
    {
      if (regionViewModel == null)
      {
        throw new ArgumentNullException("regionViewModel");
      }
      if (propertyName == null)
      {
        throw new ArgumentNullException("propertyName");
      }
      AddChild(regionViewModel, propertyName);
    }

    public void RemoveRegion(RegionViewModel regionViewModel)
    {
      if (regionViewModel == null)
      {
        throw new ArgumentNullException("regionViewModel");
      }

      RemoveChild(regionViewModel);
    }
    #endregion


    protected void SetElementsVisibility()
    {
      // Node visibility must be computed first, because the returned ids of visible nodes are what
      // edge visibility is derived from.
      var visibleNodes = UpdateNodesVisibility();

      // Now that nodes are updated, set the edge visibility 
      UpdateEdgesVisibility(visibleNodes);
    }

    private HashSet<string> UpdateNodesVisibility()
    {
      var visibleNodes = new HashSet<string>();


      foreach (GraphNodeViewModel n in GetAllNodes())
      {
        if (!n.IsSubNode())
        {
          // A top-level node is visible when it has no semantic element id or that id has list
          // access. Subnodes skip this branch because they are handled under their parent below.
          // GetAllNodes still includes them, so their own subnodes are processed too.
          n.IsVisible = n.SemanticElementId == null || (n.SemanticElementId.HasListAccessKind());
          if (n.IsVisible)
          {
            visibleNodes.Add(n.EntityId.Id);
          }
        }
        foreach (GraphNodeViewModel subnode in n.GetSubNodes())
        {
          // IsVisible is true if its parent element is visible
          subnode.IsVisible = n.IsVisible && (subnode.SemanticElementId == null || (subnode.SemanticElementId.HasListAccessKind()));
          if (subnode.IsVisible)
          {
            visibleNodes.Add(subnode.EntityId.Id);
          }
        }
      }
      return visibleNodes;
    }

    public void UpdateEdgesVisibility()
    {
      // Uses the nodes' current IsVisible flags without recomputing them, so it only refreshes
      // edges after node flags were set elsewhere.
      HashSet<string> visibleNodes = new HashSet<string>(GetAllNodes().Where(n => n.IsVisible).Select(n => n.EntityId.Id));
      UpdateEdgesVisibility(visibleNodes);
    }

    public void UpdateEdgePartVisibility(GraphEdgePartViewModel edgePart)
    {
      if (edgePart == null)
      {
        return;
      }

      // Rebuilds the set of visible ids from the current node flags, then updates the whole edge
      // the part belongs to, not just this part.
      HashSet<string> visibleNodes = new HashSet<string>(GetAllNodes().Where(n => n.IsVisible).Select(n => n.EntityId.Id));
      GraphEdgeViewModel edge = edgePart.Edge;
      UpdateEdgeVisibility(edge, visibleNodes);
    }


    private void UpdateEdgesVisibility(HashSet<string> visibleNodes)
    {
      // iterate over all edges
      foreach (GraphEdgeViewModel edge in GetEdges())
      {
        UpdateEdgeVisibility(edge, visibleNodes);
      }
    }

    private void UpdateEdgeVisibility(GraphEdgeViewModel edge, HashSet<string> visibleNodes)
    {
      if (edge == null)
      {
        return;
      }

      if (edge.TopmostSharedPart == null)
      {
        // A plain edge is visible only when both its endpoint ids are visible.
        edge.IsVisible = visibleNodes.Contains(edge.SourceNodeId.Id) && visibleNodes.Contains(edge.TargetNodeId.Id);
      }
      else
      {
        // Multi Edge
        UpdateMultiEdgeVisibility(edge, visibleNodes);
      }
    }

    private void UpdateMultiEdgeVisibility(GraphEdgeViewModel multiEdge, HashSet<string> visibleNodes)
    {
      if (multiEdge == null)
      {
        return;
      }

      if (!visibleNodes.Contains(multiEdge.CommonNodeId.Id))
      {
        // Set all parts of the MultiEdge visibility to false when CommonNode not visible.
        foreach (GraphEdgePartViewModel graphEdgePartViewModel in multiEdge.GetMultiEdgeSharedAndUniqueParts())
        {
          graphEdgePartViewModel.IsVisible = false;
        }

        multiEdge.IsVisible = false;
        return;
      }
      SetEdgeSharedPartVisibility(multiEdge.TopmostSharedPart, visibleNodes);
      // With a visible common node, the edge is visible exactly when its topmost shared part ends
      // up visible, which happens when at least one unique node anywhere in the chain is visible.
      multiEdge.IsVisible = multiEdge.TopmostSharedPart.IsVisible;
    }

    private void SetEdgeSharedPartVisibility(MultiEdgeSharedPartViewModel sharedEdgePart, HashSet<string> visibleNodes)
    {

      // Following shared parts are processed first, because this part's flag is computed from
      // theirs afterwards.
      foreach (var nextSharedPart in sharedEdgePart.FollowingSharedParts)
      {
        SetEdgeSharedPartVisibility(nextSharedPart, visibleNodes);
      }

      foreach (MultiEdgeUniquePartViewModel uniquePart in sharedEdgePart.UniqueParts)
      {
        uniquePart.IsVisible = visibleNodes.Contains(uniquePart.UniqueNodeId.Id);
      }

      // Example: S1 is followed by S2, and S2 has unique parts to one hidden node and one visible
      // node. The unique parts become false and true, S2 becomes visible, and so does S1. If every
      // unique node is hidden, all shared parts become hidden.
      sharedEdgePart.IsVisible = sharedEdgePart.FollowingSharedParts.Any(sep => sep.IsVisible) || sharedEdgePart.UniqueParts.Any(uep => uep.IsVisible);

    }

    public bool HasStateMachineRequiredAccessKind(BaseSemanticStateMachine contextStateMachine)
    {
      // Decides whether a tool state machine may be used on this diagram, from the diagram's own
      // access kind and what the machine requires. A diagram access kind of None is treated as
      // unrestricted.
      bool allAccessAllowed = false;
      AccessKind givenAccessKind = EntityId.ElementAccessKind;
      if (givenAccessKind == AccessKind.None)
      {
        allAccessAllowed = true;
      }

      bool nodeStateMachineFound = false;
      // default add states allowed
      bool hasRightToCreateSemanticElement = true;
      // These defaults apply when the machine is none of the checked kinds: Create is required and
      // creation is allowed, so the method returns true.
      AccessKind requiredAccessKind = AccessKind.Create;
      IDiagramAddNodeStateMachine addNodeStateMachine = contextStateMachine as IDiagramAddNodeStateMachine;
      if(addNodeStateMachine != null)
      {
        nodeStateMachineFound = true;
        requiredAccessKind = addNodeStateMachine.GetRequiredAccessKind();
        hasRightToCreateSemanticElement = addNodeStateMachine.HasRightToCreateSemanticElement();
      }
      // Only add-node and add-sub-node machines can change the required kind. Region, lane and
      // edge machines only supply the create right. Because nodeStateMachineFound stays false for
      // them, a machine implementing several of these types takes its create right from the last
      // matching check.
      if (!nodeStateMachineFound && requiredAccessKind == AccessKind.Create)
      {
        IDiagramAddSubNodeStateMachine addSubNodeStateMachine = contextStateMachine as IDiagramAddSubNodeStateMachine;
        if (addSubNodeStateMachine != null)
        {
          nodeStateMachineFound = true;
          requiredAccessKind = addSubNodeStateMachine.GetRequiredAccessKind();
          hasRightToCreateSemanticElement = addSubNodeStateMachine.HasRightToCreateSemanticElement();
        }
      }

      if (!nodeStateMachineFound && requiredAccessKind == AccessKind.Create)
      {
        BaseAddRegionStateMachine addRegionStateMachine = contextStateMachine as BaseAddRegionStateMachine;
        if (addRegionStateMachine != null)
        {
          hasRightToCreateSemanticElement = addRegionStateMachine.HasRightToCreateSemanticElement();
        }
      }

      if (!nodeStateMachineFound && requiredAccessKind == AccessKind.Create)
      {
        BaseAddLaneStateMachine addLaneStateMachine = contextStateMachine as BaseAddLaneStateMachine;
        if (addLaneStateMachine != null)
        {
          hasRightToCreateSemanticElement = addLaneStateMachine.HasRightToCreateSemanticElement();
        }
      }

      if (!nodeStateMachineFound && requiredAccessKind == AccessKind.Create)
      {
        IDiagramAddEdgeStateMachine addEdgeStateMachine = contextStateMachine as IDiagramAddEdgeStateMachine;
        if (addEdgeStateMachine != null)
        {
          hasRightToCreateSemanticElement = addEdgeStateMachine.HasRightToCreateSemanticElement();
        }
      }

      // The checks run in this order: a missing create right denies, and an unrestricted diagram
      // allows. A Create requirement allows regardless of the diagram's access kind. Otherwise the
      // diagram's access flags must share at least one bit with the required kind.
      if (!hasRightToCreateSemanticElement)
      {
        return false;
      }

      if (allAccessAllowed)
      {
        return true;
      }

      if (requiredAccessKind == AccessKind.Create)
      {
        return true;
      }

      return hasRightToCreateSemanticElement && (givenAccessKind & requiredAccessKind) > 0;
    }

    /// <summary>
    /// This property is for the diagram specific implementation of node resizing / moving functionality.
    /// </summary>
    public virtual Handler.IDiagramResizeMoveNodeUpdateHandler ResizeMoveNodeUpdateHandler
    {
      // No handler by default. A derived diagram overrides this to supply one, and
      // DragDropInsertHandler below works the same way.
      get { return null; }
    }

    /// <summary>
    /// This property is for the diagram specific implementation of drag and drop insert functionality.
    /// </summary>
    public virtual Handler.IDiagramDragDropInsertHandler DragDropInsertHandler
    {
      get { return null; }
    }

  }
}
