using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// RegionViewModel provides context between nodes and lanes
    /// </summary>
    public abstract class RegionViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Gets or sets the x-coordinate of the region.
        /// </summary>
        public abstract double X { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate of the region.
        /// </summary>
        public abstract double Y { get; set; }

        /// <summary>
        /// Gets or sets the width of the region.
        /// </summary>
        public abstract double DX { get; set; }

        /// <summary>
        /// Gets or sets the height of the region.
        /// </summary>
        public abstract double DY { get; set; }

        private DiagramElementList _elements = new DiagramElementList();

        /// <summary>
        /// Default constructor
        /// </summary>
        protected RegionViewModel()
            : base()
        {
            // Every change of X, Y, DX or DY is checked to be a whole number, so the geometry code
            // can rely on integral coordinates.
            PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
                               {
                                   if (e.PropertyName == "X")
                                       AssertIsInteger(X);
                                   if (e.PropertyName == "Y")
                                       AssertIsInteger(Y);
                                   if (e.PropertyName == "DX")
                                       AssertIsInteger(DX);
                                   if (e.PropertyName == "DY")
                                       AssertIsInteger(DY);
                               };
        }

        /// <summary>
        /// Gets elements.
        /// </summary>
        /// <remarks>
        /// A diagram may have child viewmodels of diagram-element viewmodels, diagram viewmodels and unknown viewmodels.
        /// The diagram viewmodel would be nodes, lanes and unknown viewmodels.
        /// The lane viewmodel would be childlanes and unknown viewmodels.
        /// The unknown viewmodel are unknown types of viewmodels and requires further investigation.
        /// </remarks>
        public DiagramElementList Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Gets region lanes
        /// </summary>
        public IEnumerable<LaneViewModel> Lanes
        {
            get
            {
                return Elements.OfType<LaneViewModel>();
            }
        }

        /// <summary>
        /// Gets referenced nodes
        /// </summary>
        public IEnumerable<NodeReferenceViewModel> NodeReferences
        {
            get
            {
                return Elements.OfType<NodeReferenceViewModel>();
            }
        }

        /// <summary>
        /// Gets the static Z-index value for objects of this type.
        /// </summary>
        public long ZIndex
        {
            // A constant -3 places regions behind other diagram elements that use higher Z values.
            get { return -3; }
        }

        /// <summary>
        /// Gets horizontal region lanes
        /// </summary>
        public IEnumerable<LaneViewModel> HorizontalLanes
        {
            get
            {
                return Lanes.Where(lane => lane.Orientation.Equals(OrientationKind.Horizontal));
            }
        }

        /// <summary>
        /// Gets vertical region lanes
        /// </summary>
        public IEnumerable<LaneViewModel> VerticalLanes
        {
            get
            {
                return Lanes.Where(lane => lane.Orientation.Equals(OrientationKind.Vertical));
            }
        }

        /// <summary>
        /// Gets bottom-most child lanes.
        /// </summary>
        public IEnumerable<LaneViewModel> BottomMostChildLanes
        {
            get
            {
                if (Lanes.Any())
                {
                    // Each top-level lane contributes its deepest child lanes. A region without
                    // lanes yields an empty collection, not null.
                    return Lanes.SelectMany(l => l.BottomMostChildLanes);
                }
                else
                {
                    return new Collection<LaneViewModel>();
                }
            }
        }

        /// <summary>
        /// The diagram the region belongs to.
        /// </summary>
        public DiagramViewModel ParentDiagram
        {
            get { return ParentViewModel as DiagramViewModel; }
        }

        /// <summary>
        /// Finds all nodes that are contained within this region. If the region contains nodereferences, the nodes are taken according to this information.
        /// If the Region contains no nodereferences, but lanes, all nodes within the lanes are returned.
        /// 
        /// Note that Lanes are never considered for containment, but only nodes.
        /// </summary>
        public IEnumerable<GraphNodeViewModel> RegionNodesRecursive
        {
            get
            {
                IEnumerable<GraphNodeViewModel> nodes = new Collection<GraphNodeViewModel>();
                // ParentDiagram is used without a null check, so this property needs the region to
                // be attached to a diagram.
                IEnumerable<GraphNodeViewModel> parentNodes = ParentDiagram.Nodes;

                if (NodeReferences.Any())
                {
                    // When node references exist, they alone decide membership, and lanes are not
                    // looked at. Matching ignores the version part of the id.
                    return parentNodes.Where(n => NodeReferences.Any(r => r.NodeId.EqualsIgnoreVersion(n.EntityId)));
                }
                else if (Lanes.Any())
                {
                    // The first lane's orientation is used, and lanes of the other orientation are
                    // skipped. This way, nodes sitting in a cell of two crossing lanes are
                    // gathered only once per direction.
                    OrientationKind regionOrientation = Lanes.First().Orientation;
                    foreach (LaneViewModel lane in Lanes)
                    {
                        if (lane.Orientation == regionOrientation)
                        {
                            nodes = nodes.Concat(lane.LaneNodesRecursive(parentNodes));
                        }
                    }
                }
                return nodes;
            }
        }

        /// <summary>
        /// The minimum width of a node defined as class property.
        /// </summary>
        public static double MinWidth
        {
            get { return _minWidth; }
            set
            {
                if (_minWidth != value)
                {
                    _minWidth = value;
                }
            }
        }

        /// <summary>
        /// The minimum height of a node defined as class property.
        /// </summary>
        public static double MinHeight
        {
            get { return _minHeight; }
            set
            {
                if (_minHeight != value)
                {
                    _minHeight = value;
                }
            }
        }

        private static double _minWidth = 200;
        private static double _minHeight = 200;

        #region Sizing

        /// <summary>
        /// This method adds node coordinates to the boundary container, that are connected to the end of the resized region, or are overlapping
        /// the end of the resized region if the region is expanded. This method should only be called by other methods when a complex resize of the region
        /// is going to be made.
        /// </summary>
        /// <param name="boundary">The container to fill with the calculated coordinates</param>
        /// <param name="x">The x-coordinate of the node</param>
        /// <param name="y">The y-coordinate of the node</param>
        /// <param name="width">The width of the node</param>
        /// <param name="height">The height of the node</param>
        /// <param name="xEndRegion">The end of the region x = RegionX + RegionDX</param>
        /// <param name="yEndRegion">The end of the region y = RegionY + RegionDY</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        private void AddToBoundaryForCompositeResize(ICollection<Position> boundary, double x, double y, double width, double height,
                                                     double xEndRegion, double yEndRegion, ResizeMode resizeMode)
        {
            double xEnd = x + width;
            double yEnd = y + height;
            // Each corner mode keeps only shapes on the same side as the moving corner, relative
            // to the region's opposite edges. One point per shape is then recorded: the corner of
            // the shape that faces the region.
            if (resizeMode == ResizeMode.TopLeft)
            {
                //the nodes are on the left top side of the region
                if (x <= xEndRegion && y <= yEndRegion)
                {
                    //the node section overlaps the end of the region
                    if (x < xEndRegion && xEnd > xEndRegion)
                    {
                        boundary.Add(new Position(x, yEnd));
                    }
                    else if (y < yEndRegion && yEnd > yEndRegion)
                    {
                        boundary.Add(new Position(xEnd, y));
                    }
                    else
                    {
                        boundary.Add(new Position(xEnd, yEnd));
                    }
                }
            }
            else if (resizeMode == ResizeMode.TopRight)
            {
                //the nodes are on the right top side of the region
                if (xEnd >= X && y <= yEndRegion)
                {
                    // In the TopRight case, a shape straddling the region's left edge X adds its
                    // bottom-right corner. The other right- and bottom-side branches apply the
                    // same rule mirrored.
                    if (x < X && xEnd > X)
                    {
                        boundary.Add(new Position(xEnd, yEnd));
                    }
                    else if (y < yEndRegion && yEnd > yEndRegion)
                    {
                        boundary.Add(new Position(x, y));
                    }
                    else
                    {
                        boundary.Add(new Position(x, yEnd));
                    }
                }
            }
            else if (resizeMode == ResizeMode.BottomLeft)
            {
                //the nodes are on the left bottom side of the region
                if (x <= xEndRegion && yEnd >= Y)
                {
                    if (x < xEndRegion && xEnd > xEndRegion)
                    {
                        boundary.Add(new Position(x, y));
                    }
                    else if (y < Y && yEnd > Y)
                    {
                        boundary.Add(new Position(xEnd, yEnd));
                    }
                    else
                    {
                        boundary.Add(new Position(xEnd, y));
                    }
                }
            }
            else if (resizeMode == ResizeMode.BottomRight)
            {
                //the nodes are on the right bottom side of the region
                if (xEnd >= X && yEnd >= Y)
                {
                    if (x < X && xEnd > X)
                    {
                        boundary.Add(new Position(xEnd, y));
                    }
                    else if (y < Y && yEnd > Y)
                    {
                        boundary.Add(new Position(x, yEnd));
                    }
                    else
                    {
                        boundary.Add(new Position(x, y));
                    }
                }
            }
        }

        /// <summary>
        /// Determines the boundary of this region, that is created by all nodes and regions that will be affected by the resizing. All calculated current coordinates are gathered in the boundary list until all nodes and regions
        /// where checked.
        /// </summary>
        /// <param name="diagramNodes">all nodes in the diagram</param>
        /// <param name="diagramRegions">all regions in the diagram</param>
        /// <param name="regionNodesRecursiv">all nodes of this region contained</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>the boundary created by all nodes that will be affected by the resizing or null if the resizeMode or the context is wrongly set</returns>
        public List<Position> GetBoundaryForCompositeResize(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<RegionViewModel> diagramRegions,
                                                     IEnumerable<GraphNodeViewModel> regionNodesRecursiv, ResizeMode resizeMode)
        {
            List<Position> boundary = new List<Position>();
            // This only applies to the corner modes. Any other mode returns null rather than an
            // empty list, so callers must check for null.
            if (!resizeMode.IsCompositeResize)
            {
                return null;
            }
            double regionEndX = X + DX;
            double regionEndY = Y + DY;
            // Nodes inside this region move with it, so they are left out of the boundary. Every
            // other node and every other region may block the resize.
            IEnumerable<GraphNodeViewModel> examineNodes = diagramNodes.Except(regionNodesRecursiv);
            foreach (GraphNodeViewModel node in examineNodes)
            {
                AddToBoundaryForCompositeResize(boundary, node.X, node.Y, node.Width, node.VisibleHeight, regionEndX, regionEndY, resizeMode);
            }
            // The region itself is left out by Equals, otherwise its own corner would always enter
            // the boundary.
            foreach (RegionViewModel region in diagramRegions.Where(r => !r.Equals(this)))
            {
                AddToBoundaryForCompositeResize(boundary, region.X, region.Y, region.DX, region.DY, regionEndX, regionEndY, resizeMode);
            }
            return boundary;
        }

        /// <summary>
        /// The calculated minimum width is the maximum distance that the lanes must be expanded to include the required nodes (complex expansion).
        /// See the other GetCalculatedMinWidth method for details.
        /// </summary>
        /// <param name="resizeMode">The mode how the parent region gets resized</param>
        /// <returns>The maximum width that can be calculated</returns>
        public double GetCalculatedMinWidth(ResizeMode resizeMode)
        {
            return GetCalculatedMinWidth(ParentDiagram.Nodes, RegionNodesRecursive, resizeMode);
        }

        /// <summary>
        /// The calculated minimum width is the maximum distance that the lanes must be expanded to include the required nodes (complex expansion).
        /// </summary>
        /// <param name="diagramNodes">All nodes that are contained in the diagram of the region</param>
        /// <param name="regionNodesRecursiv">All nodes that are contained in the region</param>
        /// <param name="resizeMode">The mode how the parent region gets resized</param>
        /// <returns>The maximum distance that the lanes must be expanded to include the required nodes (complex expansion)
        /// at least the simple minimal distance</returns>
        public double GetCalculatedMinWidth(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<GraphNodeViewModel> regionNodesRecursiv, 
                                            ResizeMode resizeMode)
        {
            double minimalWidth = MinWidth;
            // the minimal width can only be increased for the resizing of regions with lanes inside
            if (minimalWidth == DX)
            {
                return minimalWidth;
            }

            bool isResizeModeLeft = resizeMode.IsComplexResizeOfX;
            // Only vertical lanes limit the width. When any vertical lane exists, the node-based
            // rule below is skipped, even if the region has nodes.
            IEnumerable<LaneViewModel> lanes = VerticalLanes;
            if (lanes.Any())
            {
                LaneViewModel lane;
                if (isResizeModeLeft)
                {
                    // When dragging the left edge, the lane with the smallest Start is the one
                    // that shrinks. Otherwise it is the lane with the largest Start.
                    lane = lanes.OrderBy(lane1 => lane1.Start).FirstOrDefault();
                }
                else
                {
                    lane = lanes.OrderByDescending(lane1 => lane1.Start).FirstOrDefault();
                }
                // GetMaxMinimizeWidthDelta appears to return how much the outermost lane on the
                // dragged side may give up. Subtracting it from DX gives the smallest width that
                // still holds its nodes. For example, with DX = 600 and a delta of 250, the
                // minimum width is 350, unless MinWidth is larger.
                double diffLaneWithMaxWidth = DX - lane.GetMaxMinimizeWidthDelta(diagramNodes, isResizeModeLeft, X);
                if (diffLaneWithMaxWidth > minimalWidth)
                {
                    minimalWidth = diffLaneWithMaxWidth;
                }
            }
            else if (regionNodesRecursiv.Any())
            {
                double diffLeftRight;
                if (isResizeModeLeft)
                {
                    // When dragging the left edge, the right edge stays fixed, so the width must
                    // still reach the leftmost node. For example, with X = 100, DX = 500 and the
                    // leftmost node at x = 250, at least 350 must remain.
                    diffLeftRight = X + DX - regionNodesRecursiv.Min(n => n.X);
                }
                else
                {
                    // When dragging the right edge, X stays fixed and the width must reach the
                    // rightmost node end. For example, a node ending at 520 with X = 100 needs at
                    // least 420.
                    diffLeftRight = regionNodesRecursiv.Max(n => n.X + n.Width) - X;
                }
                if (diffLeftRight > minimalWidth)
                {
                    minimalWidth = diffLeftRight;
                }
            }
            return minimalWidth;
        }

        /// <summary>
        /// The calculated maximum width is either the path to the next node with the minimal amount, or the path to the next region. If the region has no nodes and no lanes,
        /// the diagram MaxWidth will be used instead.
        /// </summary>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>the maximum width that can be calculated</returns>
        public double GetCalculatedMaxWidth(ResizeMode resizeMode)
        {
            return GetCalculatedMaxWidth(ParentDiagram.Nodes, ParentDiagram.Regions, resizeMode);
        }

        /// <summary>
        /// The calculated maximum width is either the path to the next node with the minimal amount, or the path to the next region. If the region has no nodes and no lanes,
        /// the diagram MaxWidth will be used instead.
        /// </summary>
        /// <param name="diagramNodes">All nodes that are contained in the diagram</param>
        /// <param name="diagramRegions">All regions that are contained in the diagram</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>The maximum width that can be calculated, -1 if there is no region or node and will therefore use the max width of the diagram </returns>
        public double GetCalculatedMaxWidth(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<RegionViewModel> diagramRegions, ResizeMode resizeMode)
        {
            //values are set to -1 to indicate that there is no node or region on the resized side
            double absoluteMaximum = -1;
            double newWidth = -1;
            double regionEndX = X + DX;
            bool isResizeModeLeft = resizeMode.IsComplexResizeOfX;
            IEnumerable<GraphNodeViewModel> examineNodes;
            IEnumerable<RegionViewModel> examineRegions;

            //filter every node and region where the height meets the examined region, if resized to the right the filter is when the node or region is on the right, otherwise if resized to the left
            //the nodes and regions need to be on the left side
            examineNodes = isResizeModeLeft
                               ? diagramNodes.Where(n => n.X + n.Width <= X && Algorithm.LinesOverlap(n.Y, n.VisibleHeight, Y, DY))
                               : diagramNodes.Where(n => n.X >= regionEndX && Algorithm.LinesOverlap(n.Y, n.VisibleHeight, Y, DY));
            examineRegions = isResizeModeLeft
                                 ? diagramRegions.Where(r => r.X + r.DX <= X && Algorithm.LinesOverlap(r.Y, r.DY, Y, DY))
                                 : diagramRegions.Where(r => r.X >= regionEndX && Algorithm.LinesOverlap(r.Y, r.DY, Y, DY));

            if (examineNodes.Any())
            {
                // The gap is measured to the nearest shape on the dragged side. For example, a
                // region ending at 600 with the nearest node at x = 680 may grow by 80.
                double maxWidth = isResizeModeLeft ? X - examineNodes.Max(m => m.X + m.Width) : examineNodes.Min(m => m.X) - regionEndX;
                // A gap of zero or less means the region is already touching, so the current width
                // DX is returned as the maximum and the region cannot grow.
                if (maxWidth <= 0)
                {
                    return DX;
                }
                // newWidth keeps the smaller of the gaps to nodes and to regions, with -1 meaning
                // no gap has been found yet.
                if (newWidth == -1 || newWidth > maxWidth)
                {
                    newWidth = maxWidth;
                }
            }
            if (examineRegions.Any())
            {
                double maxWidth = isResizeModeLeft ? X - examineRegions.Max(m => m.X + m.DX) : examineRegions.Min(m => m.X) - regionEndX;
                if (maxWidth <= 0)
                {
                    return DX;
                }
                if (newWidth == -1 || newWidth > maxWidth)
                {
                    newWidth = maxWidth;
                }
            }
            if (newWidth != -1)
            {
                // The result is an absolute width, not a delta: DX plus the free gap. -1 is
                // returned only when nothing lies on that side, and callers then fall back to the
                // diagram limit.
                absoluteMaximum = DX + newWidth;
            }
            return absoluteMaximum;
        }

        /// <summary>
        /// The calculated maximum width is either the path to the next node with the minimal amount, or the path to the next region. If the region has no nodes and no lanes,
        /// the diagram MaxWidth will be used instead.
        /// </summary>
        /// <param name="boundary">All coordinates of the nodes and regions that will be affected by the resize</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>The maximum width that can be calculated, -1 if there is no region or node and will therefore use the max width of the diagram </returns>
        public double GetCalculatedMaxWidth(List<Position> boundary, ResizeMode resizeMode)
        {
            // A corner drag is reduced to its horizontal component here, because only the x extent
            // is being limited.
            ResizeMode zoomMode = resizeMode;
            if (resizeMode == ResizeMode.TopLeft)
            {
                zoomMode = ResizeMode.Left;
            }
            else if (resizeMode == ResizeMode.TopRight)
            {
                zoomMode = ResizeMode.Right;
            }
            else if (resizeMode == ResizeMode.BottomLeft)
            {
                zoomMode = ResizeMode.Left;
            }
            else if (resizeMode == ResizeMode.BottomRight)
            {
                zoomMode = ResizeMode.Right;
            }
            //values are set to -1 to indicate that there is no node or region on the resized side
            double absoluteMaximum = -1;
            double newWidth = -1;
            double regionEndX = X + DX;
            double regionEndY = Y + DY;

            //filter every coordinate that lies within the height of the examined region
            bool isResizeModeLeft = zoomMode.IsComplexResizeOfX;

            // Only boundary points strictly inside the region's vertical span count. A point
            // exactly on the top or bottom edge is ignored.
            IEnumerable<Position> examineCoordinates = boundary.Where(p => p.Y < regionEndY && p.Y > Y );
            if ( examineCoordinates.Any())
            {
                // For a leftward drag, the largest x among the points is the nearest obstacle; for
                // a rightward drag, the smallest x is. The distance to it is the free gap.
                double min = isResizeModeLeft ? (X - examineCoordinates.Max(m => m.X)) : (examineCoordinates.Min(m => m.X) - regionEndX);
                if (min <= 0)
                {
                    return DX;
                }
                newWidth = min;
            }

            if (newWidth != -1)
            {
                absoluteMaximum = DX + newWidth;
            }
            return absoluteMaximum;
        }

        /// <summary>
        /// Like GetCalculatedMinWidth, just for height.
        /// </summary>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>the minimum height that can be calculated</returns>
        public double GetCalculatedMinHeigth(ResizeMode resizeMode)
        {
            return GetCalculatedMinHeigth(ParentDiagram.Nodes, RegionNodesRecursive, resizeMode);
        }

        /// <summary>
        /// Calculates the minimum height of this region by examining all nodes of this region (deep search).
        /// </summary>
        /// <param name="diagramNodes">All nodes that are contained in the diagram of the region</param>
        /// <param name="regionNodesRecursive">All nodes that are contained in the region</param>
        /// <param name="resizeMode">The mode how the parent region gets resized</param>
        /// <returns>The minimum height that can be calculated by examining  all nodes of this region</returns>
        public double GetCalculatedMinHeigth(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<GraphNodeViewModel> regionNodesRecursive, ResizeMode resizeMode)
        {
            double minimalHeight = MinHeight;
            // the minimal height can only be increased for the resizing of regions with lanes inside
            if (minimalHeight == DY)
            {
                return minimalHeight;
            }
            bool isResizeModeTop = resizeMode.IsComplexResizeOfY;

            IEnumerable<LaneViewModel> lanes = HorizontalLanes;
            if (lanes.Any())
            {
                LaneViewModel lane;
                if (isResizeModeTop)
                {
                    lane = lanes.OrderBy(lane1 => lane1.Start).FirstOrDefault();
                }
                else
                {
                    lane = lanes.OrderByDescending(lane1 => lane1.Start).FirstOrDefault();
                }
                // Horizontal lanes stack along y, so the same lane delta method is reused with Y
                // as the origin, and the outermost lane on the dragged side decides the minimum
                // height.
                double diffLane = DY - lane.GetMaxMinimizeWidthDelta(diagramNodes, isResizeModeTop, Y);
                if (diffLane > minimalHeight)
                {
                    minimalHeight = diffLane;
                }
            }
            else if (regionNodesRecursive.Any())
            {
                double diffUpDown;
                if (isResizeModeTop)
                {
                    // When dragging the top edge, the bottom edge stays fixed; this is the
                    // distance from the topmost node's Y to the region's bottom.
                    diffUpDown = Y + DY - regionNodesRecursive.Min(n => n.Y);
                }
                else
                {
                    // VisibleHeight, not a full height, decides how far down a node reaches.
                    diffUpDown = regionNodesRecursive.Max(n => n.Y + n.VisibleHeight) - Y;
                }
                if (diffUpDown > minimalHeight)
                {
                    minimalHeight = diffUpDown;
                }
            }
            return minimalHeight;
        }

        /// <summary>
        /// Finds the nearest node or region on the bottom or on the top if there is a region before the node then the height of the region is returned, if there is no node or region
        /// at all the max height of the diagram is returned.
        /// </summary>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>the maximum height that can be calculated</returns>
        public double GetCalculatedMaxHeight(ResizeMode resizeMode)
        {
            return GetCalculatedMaxHeight(ParentDiagram.Nodes, ParentDiagram.Regions, resizeMode);
        }

        /// <summary>
        /// Finds the nearest node or region on the bottom or on the top if there is a region before the node then the height of the region is returned, if there is no node or region
        /// at all the max height of the diagram is returned.
        /// </summary>
        /// <param name="diagramNodes">All nodes that are contained in the diagram</param>
        /// <param name="diagramRegions">All regions that are contained in the diagram</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>The maximum height that can be calculated, -1 if there is no region or node and will therefore use the max height of the diagram </returns>
        public double GetCalculatedMaxHeight(IEnumerable<GraphNodeViewModel> diagramNodes, IEnumerable<RegionViewModel> diagramRegions, ResizeMode resizeMode)
        {
            //values are set to -1 to indicate that there is no node or region on the resized side
            double absoluteMaximum = -1;
            double newHeight = -1;
            double regionEndY = Y + DY;
            bool isResizeModeTop = resizeMode.IsComplexResizeOfY;
            IEnumerable<GraphNodeViewModel> examineNodes;
            IEnumerable<RegionViewModel> examineRegions;

            //filter every node and region where the width meets the examined region, if resized to the bottom the node or region needs to be on the bottom, otherwise
            //if resized to the top the nodes and regions need to be on the top side
            examineNodes = isResizeModeTop
                               ? diagramNodes.Where(n => n.Y + n.VisibleHeight <= Y && Algorithm.LinesOverlap(n.X, n.Width, X, DX))
                               : diagramNodes.Where(n => n.Y >= regionEndY && Algorithm.LinesOverlap(n.X, n.Width, X, DX));
            examineRegions = isResizeModeTop
                                 ? diagramRegions.Where(r => r.Y + r.DY <= Y && Algorithm.LinesOverlap(r.X, r.DX, X, DX))
                                 : diagramRegions.Where(r => r.Y >= regionEndY && Algorithm.LinesOverlap(r.X, r.DX, X, DX));

            if (examineNodes.Any())
            {
                // This is the free vertical gap to the nearest node on the dragged side. For
                // example, a region ending at y = 400 with a node at 430 may grow by 30.
                double maxHeight = isResizeModeTop ? Y - examineNodes.Max(m => m.Y + m.VisibleHeight) : examineNodes.Min(m => m.Y) - regionEndY;
                if (maxHeight <= 0)
                {
                    return DY;
                }
                if (newHeight == -1 || newHeight > maxHeight)
                {
                    newHeight = maxHeight;
                }
            }
            if (examineRegions.Any())
            {
                double maxHeight = isResizeModeTop ? Y - examineRegions.Max(m => m.Y + m.DY) : examineRegions.Min(m => m.Y) - regionEndY;
                if (maxHeight <= 0)
                {
                    return DY;
                }
                if (newHeight == -1 || newHeight > maxHeight)
                {
                    newHeight = maxHeight;
                }
            }
            if (newHeight != -1)
            {
                absoluteMaximum = DY + newHeight;
            }
            return absoluteMaximum;
        }

        /// <summary>
        /// Finds the nearest node or region on the bottom or on the top if there is a region before the node then the height of the region is returned, if there is no node or region
        /// at all the max height of the diagram is returned.
        /// </summary>
        /// <param name="boundary">All coordinates of the nodes and regions that will be affected by the resize</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>The maximum height that can be calculated, -1 if there is no region or node and will therefore use the max height of the diagram </returns>
        public double GetCalculatedMaxHeight(List<Position> boundary, ResizeMode resizeMode)
        {
            // A corner drag is reduced to its vertical component here, mirroring the width
            // version.
            ResizeMode zoomMode = resizeMode;
            if (resizeMode == ResizeMode.TopLeft)
            {
                zoomMode = ResizeMode.Top;
            }
            else if (resizeMode == ResizeMode.TopRight)
            {
                zoomMode = ResizeMode.Top;
            }
            else if (resizeMode == ResizeMode.BottomLeft)
            {
                zoomMode = ResizeMode.Bottom;
            }
            else if (resizeMode == ResizeMode.BottomRight)
            {
                zoomMode = ResizeMode.Bottom;
            }
            //values are set to -1 to indicate that there is no node or region on the bottom or top
            double absoluteMaximum = -1;
            double newHeight = -1;
            double regionEndX = X + DX;
            double regionEndY = Y + DY;

            bool isResizeModeTop = zoomMode.IsComplexResizeOfY;

            //filter every coordinate that lies within the width of the examined region
            IEnumerable<Position> examineCoordinates = boundary.Where(p => p.X < regionEndX && p.X > X);
            if (examineCoordinates.Any())
            {
                // This is the nearest obstacle point above (largest Y) or below (smallest Y) the
                // region. Zero or less returns DY, so the region cannot grow.
                double min = isResizeModeTop ? (Y - examineCoordinates.Max(m => m.Y)) : (examineCoordinates.Min(m => m.Y) - regionEndY);
                if (min <= 0)
                {
                    return DY;
                }
                newHeight = min;
            }

            if (newHeight != -1)
            {
                absoluteMaximum = DY + newHeight;
            }
            return absoluteMaximum;
        }

        /// <summary>
        /// Looks for lanes that will be affected by the resizing in horizontal direction
        /// </summary>
        /// <param name="deltaX">The distance to resize</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>A list of lanes that will be affected by the resizing in horizontal direction, if the resizeMode left or right is wrong an empty list is returned</returns>
        public List<LaneViewModel> GetListOfDeltaXAffectedLanes(double deltaX, ResizeMode resizeMode)
        {
            LaneViewModel lane = null;
            // A zero delta affects no lane, so an empty list is returned before the resize mode is
            // looked at.
            if (deltaX == 0)
            {
                return new List<LaneViewModel>();
            }
            // Pure vertical resizes and plain moves never pick a lane, and they end up with an
            // empty list.
            if (resizeMode != ResizeMode.Top && resizeMode != ResizeMode.Bottom && resizeMode != ResizeMode.SimpleMove)
            {
                bool resizeLeft = resizeMode.IsComplexResizeOfX;

                if (resizeLeft)
                {
                    lane = VerticalLanes.OrderBy(l => l.Start).FirstOrDefault();
                }
                else
                {
                    lane = VerticalLanes.OrderByDescending(l => l.Start).FirstOrDefault();
                }
            }

            List<LaneViewModel> distinctLanes;
            if (lane != null)
            {
                // -1 is passed through to the lane as its depth argument. For a leftward drag all
                // vertical lanes are appended; otherwise only the outer lane is. The result may
                // then hold the same lane more than once.
                distinctLanes = lane.GetListOfAffectedChildLanes(deltaX, resizeMode, -1);
                if (resizeMode.IsComplexResizeOfX)
                {
                    distinctLanes.AddRange(VerticalLanes);
                }
                else
                {
                    distinctLanes.Add(lane);
                }
            }
            else
            {
                distinctLanes = new List<LaneViewModel>();
            }
            return distinctLanes;
        }

        /// <summary>
        /// Looks for lanes that will be affected by the resizing in vertical direction
        /// </summary>
        /// <param name="deltaY">The distance to resize</param>
        /// <param name="resizeMode">The mode how the region gets resized</param>
        /// <returns>A list of lanes that will be affected by the resizing in vertical direction, if the resizeMode left or right is wrong an empty list is returned</returns>
        public List<LaneViewModel> GetListOfDeltaYAffectedLanes(double deltaY, ResizeMode resizeMode)
        {
            LaneViewModel lane = null;
            if (deltaY == 0)
            {
                return new List<LaneViewModel>();
            }
            // This mirrors the x version: pure horizontal resizes and moves affect no horizontal
            // lane.
            if (resizeMode != ResizeMode.Left && resizeMode != ResizeMode.Right && resizeMode != ResizeMode.SimpleMove)
            {
                bool resizeTop = resizeMode.IsComplexResizeOfY;

                if (resizeTop)
                {
                    lane = HorizontalLanes.OrderBy(l => l.Start).FirstOrDefault();
                }
                else
                {
                    lane = HorizontalLanes.OrderByDescending(l => l.Start).FirstOrDefault();
                }
            }

            List<LaneViewModel> distinctLanes;
            if (lane != null)
            {
                distinctLanes = lane.GetListOfAffectedChildLanes(deltaY, resizeMode, -1);
                if (resizeMode.IsComplexResizeOfY)
                {
                    distinctLanes.AddRange(HorizontalLanes);
                }
                else
                {
                    distinctLanes.Add(lane);
                }
            }
            else
            {
                distinctLanes = new List<LaneViewModel>();
            }
            return distinctLanes;
        }
        #endregion

        #region NodeContext

        /// <summary>
        /// Creates a list with the regions/lanes that are containing the node. If the node reference is in a lane, the list contains a lane.
        /// </summary>
        /// <param name="node">The node that is checked for context</param>
        /// <returns>A list with the regions/lanes that are containing the node</returns>
        public List<ViewModel> GetNodeContainingRegionOrLanes(GraphNodeViewModel node)
        {
            Rectangle nodeRectangle = new Rectangle(node.X, node.Y, node.Width, node.VisibleHeight);

            return GetNodeContainingRegionOrLanes(nodeRectangle);
        }

        /// <summary>
        /// Creates a list with the regions/lanes that are containing the node. If the node reference is in a lane, the list contains a lane.
        /// </summary>
        /// <param name="nodeRectangle">The node rectangle</param>
        /// <returns>A list with the regions/lanes that are containing the node</returns>
        public List<ViewModel> GetNodeContainingRegionOrLanes(Rectangle nodeRectangle)
        {
            List<ViewModel> cumulativeLanesAndRegions = new List<ViewModel>();
            Rectangle regionRectangle = new Rectangle(X, Y, DX, DY);
            // false makes the containment check non-strict. The node must lie within the region
            // before any lane is asked.
            if (regionRectangle.Contains(nodeRectangle, false))
            {
                if (HorizontalLanes.Any())
                {
                    foreach (LaneViewModel hL in HorizontalLanes)
                    {
                        ViewModel cumulativeLaneOrRegion = hL.GetNodeContainingLane(nodeRectangle, this, 0);
                        if (cumulativeLaneOrRegion != null)
                        {
                            cumulativeLanesAndRegions.Add(cumulativeLaneOrRegion);
                            // Only the first horizontal lane that holds the node is recorded; one
                            // vertical lane is added the same way.
                            break;
                        }
                    }
                }
                if (VerticalLanes.Any())
                {
                    foreach (LaneViewModel vL in VerticalLanes)
                    {
                        ViewModel cumulativeLaneOrRegion = vL.GetNodeContainingLane(nodeRectangle, this, 0);
                        if (cumulativeLaneOrRegion != null)
                        {
                            cumulativeLanesAndRegions.Add(cumulativeLaneOrRegion);
                            break;
                        }
                    }
                }
                else if (cumulativeLanesAndRegions.Count == 0)
                {
                    cumulativeLanesAndRegions.Add(this);
                }
            }
            return cumulativeLanesAndRegions;
        }

        /// <summary>
        /// Creates a rectangle with the smallest size that the node uses as reference in this region.
        /// </summary>
        /// <param name="nodeRectangle">The node rectangle</param>
        /// <returns>the lane or region rectangle, null if the node does not reference this region</returns>
        public Rectangle GetNodeRegionOrLaneSize(Rectangle nodeRectangle)
        {
            Rectangle regionRectangle = new Rectangle(X, Y, DX, DY);
            if (!regionRectangle.Contains(nodeRectangle, false))
            {
                // null means the node is not within this region, unlike a region without lanes,
                // which returns the whole region rectangle.
                return null;
            }
            
            Rectangle horizontalLaneRec = null;
            Rectangle verticalLaneRec = null;
            if (HorizontalLanes.Any())
            {
                foreach (LaneViewModel hL in HorizontalLanes)
                {
                    horizontalLaneRec = hL.GetNodeLaneSize(this, 0, nodeRectangle);
                    if (horizontalLaneRec != null)
                    {
                        break;
                    }
                }
            }
            if (VerticalLanes.Any())
            {
                foreach (LaneViewModel vL in VerticalLanes)
                {
                    verticalLaneRec = vL.GetNodeLaneSize(this, 0, nodeRectangle);
                    if (verticalLaneRec != null)
                    {
                        break;
                    }
                }
            }
            // return the region rectangle if no lane could be found 
            if (horizontalLaneRec == null && verticalLaneRec == null)
            {
                return regionRectangle;
            }

            // set the not found x,y coordinates to the region coordinates and the width/height, in order to get a new rectangle that spans the lanes
            // x,y are not set to 0,0 intentionally to avoid super small rectangles in the base region that is more than double the node size
            return new Rectangle(verticalLaneRec != null ? verticalLaneRec.X : regionRectangle.X,
                                 horizontalLaneRec != null ? horizontalLaneRec.Y : regionRectangle.Y,
                                 verticalLaneRec != null ? verticalLaneRec.Width : regionRectangle.Width,
                                 horizontalLaneRec != null ? horizontalLaneRec.Height : regionRectangle.Height);
        }

        /// <summary>
        /// Adds the node reference to the region when the node is contained, removes the reference if the node is not contained within the region boundaries.
        /// 
        /// Method will also support deep traversal through lanes downwards in order to find the context of the nodes.
        /// 
        /// The method is meant to be used recursively until all references are found in all lanes.
        /// </summary>
        /// <param name="addedNodeRefs">NodeReferences that were added during the refresh</param>
        /// <param name="deletedNodeRefs">NodeReferences that were deleted during the refresh</param>
        public bool RefreshNodeContext(HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            return RefreshNodeContext(RegionNodesRecursive.ToList(), addedNodeRefs, deletedNodeRefs);
        }

        /// <summary>
        /// Adds the node references to the region when the nodes are contained, removes the references if the nodes are not contained within the region boundaries.
        /// 
        /// Method will also support deep traversal through lanes downwards in order to find the context of the nodes.
        /// 
        /// The method is meant to be used recursively until all references are found in all lanes.
        /// </summary>
        /// <param name="nodesToValidate">Nodes to validate in region</param>
        /// <param name="addedNodeRefs">NodeReferences that were added during the refresh</param>
        /// <param name="deletedNodeRefs">NodeReferences that were deleted during the refresh</param>
        public bool RefreshNodeContext(List<GraphNodeViewModel> nodesToValidate, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            bool isChanged = false;
            foreach (GraphNodeViewModel node in nodesToValidate)
            {
                isChanged |= RefreshNodeContext(node, addedNodeRefs, deletedNodeRefs);
            }
            return isChanged;
        }

        /// <summary>
        /// Adds the nodereference to this region when the node is contained, removes the reference if the node 
        /// is not contained within the region boundaries.
        /// 
        /// Method will also support deep traversal through lanes downwards in order to find the context of the nodes.
        /// 
        /// The method is meant to be used recursively until all references are found in all lanes.
        /// </summary>
        /// <param name="node">The node to refresh</param>
        /// <param name="addedNodeRefs">NodeReferences that were added during the refresh</param>
        /// <param name="deletedNodeRefs">NodeReferences that were deleted during the refresh</param>
        public bool RefreshNodeContext(GraphNodeViewModel node, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            // A node without an EntityId cannot be referenced, so it is skipped and reported as
            // unchanged.
            if (node.EntityId == null)
            {
                return false;
            }
            bool isChanged = false;
            Rectangle nodeRectangle = new Rectangle(node.X, node.Y, node.Width, node.VisibleHeight);
            Rectangle regionRectangle = new Rectangle(X, Y, DX, DY);
            if (regionRectangle.Contains(nodeRectangle, false))
            {
                if (Lanes.Any())
                {
                    // all nested node refs in region node ref are not valid, because the list contains only children regions that are not lanes
                    if (NodeReferences.Any())
                    {
                        // Once lanes exist, the region's own references are all removed, because
                        // only lanes hold references from then on.
                        isChanged = RemoveItemFromNodeReferences(deletedNodeRefs);
                    }
                    foreach (LaneViewModel lane in Lanes)
                    {
                        isChanged |= lane.RefreshNodeContext(node, this, 0, addedNodeRefs, deletedNodeRefs);
                    }
                }
                else if (!NodeReferences.Any(n => n.NodeId.EqualsIgnoreVersion(node.EntityId)))
                {
                    NodeReferenceViewModel addviewModel = ViewModelFactory.CreateViewModel(this, EntityId, NodeReferenceCollectionVMTypeFullName) as NodeReferenceViewModel;
                    if (addviewModel != null)
                    {
                        // The reference is added to the owner collection before its NodeId is set,
                        // and only created references are recorded in addedNodeRefs.
                        AddNodeReference(addviewModel, NodeReferenceOwnerCollectionName);
                        addviewModel.NodeId = EntityId.FromEntityId(node.EntityId);
                        isChanged = true;
                        if (!addedNodeRefs.Contains(addviewModel))
                        {
                            addedNodeRefs.Add(addviewModel);
                        }
                    }
                }
            }
            else
            {
                // ToList takes a copy first, because removing references changes Elements while it
                // is being iterated.
                foreach (NodeReferenceViewModel nodeRefToDelete in NodeReferences.Where(n => n.NodeId.EqualsIgnoreVersion(node.EntityId)).ToList())
                {
                    isChanged |= RemoveNodeReference(nodeRefToDelete, deletedNodeRefs);
                }
                // A node outside the region must also be removed from every lane's references,
                // however deep they are nested.
                foreach (LaneViewModel lane in Lanes.ToList())
                {
                    isChanged |= lane.RemoveItemFromNodeReferencesRecursive(node, deletedNodeRefs);
                }
            }
            return isChanged;
        }

        /// <summary>
        /// Removes all not valid node references from this region.
        /// 
        /// The method is meant to be used recursively until all deleted references are found.
        /// </summary>
        /// <param name="deletedNodeRefs">NodeReferences that were deleted during the refresh</param>
        public bool RemoveItemFromNodeReferences(HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            bool isChanged = false;
            // A copy is taken because RemoveNodeReference removes items from Elements.
            foreach (NodeReferenceViewModel nodeRef in NodeReferences.ToList())
            {
                isChanged |= RemoveNodeReference(nodeRef, deletedNodeRefs);
            }
            return isChanged;
        }

        #endregion NodeContext

        #region Splitt

        /// <summary>
        /// Checks if the region satisfies the constraints, so that the region can be splitted into childlanes
        /// at the given coordinate.
        /// </summary>
        /// <param name="coordinate">The coordinate to split off at</param>
        /// <param name="isVertical">True to split vertically, false to split horizontally</param>
        /// <returns>True when the region is splittable, false otherwise</returns>
        public bool AreChildLanesSplittableAt(double coordinate, bool isVertical)
        {
            if (!SatisfiesSplittConstraintMinSize(coordinate, isVertical))
            {
                return false;
            }
            OrientationKind orientation = isVertical ? OrientationKind.Vertical : OrientationKind.Horizontal;
            // Lane Start is compared against the relative coordinate, so a lane's Start is treated
            // as an offset within this region. A coordinate lying exactly on the border between
            // two lanes matches both ranges, and the first lane in Elements order wins.
            LaneViewModel matchingLane = Lanes.FirstOrDefault(lane => lane.Orientation == orientation && lane.Start <= coordinate && lane.Start+lane.Width >= coordinate);
            // The coordinate passed in is relative to the region, while node positions are
            // absolute in the diagram, so the region's X (vertical split) or Y (horizontal split)
            // is added before the overlap tests. For example, with X = 100 and coordinate = 250,
            // nodes are tested against x = 350.
            double absoluteCoordinateInDiagram = coordinate + (orientation.Equals(OrientationKind.Vertical)? X : Y);
            if (matchingLane == null)
            {
                // With no lane at the split point, the split is tested against every node of the
                // region, whatever lane it sits in.
                return SatisfiesRegionSplittNodesOverlapConstraint(RegionNodesRecursive, orientation, absoluteCoordinateInDiagram);
            }
            // Only a lane without child lanes can be split further, so a lane that already has
            // child lanes always makes the region unsplittable at that point.
            if (matchingLane.ChildLanes.Any())
            {
                return false;
            }
            // The lane's own minimum-size check is given the coordinate relative to the lane. For
            // example, coordinate 450 in a lane starting at 300 is passed as 150.
            if (!matchingLane.SatisfiesSplittConstraintMinSize(coordinate - matchingLane.Start))
            {
                return false;
            }
            if (!matchingLane.SatisfiesLaneSplittNodesOverlapConstraint(matchingLane.LaneNodes(ParentDiagram.Nodes), absoluteCoordinateInDiagram))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Checks if the region contains an overlapping node in the lane. The method can be used to check for region hard overlap before 
        /// applying the split off action. 
        /// 
        /// Splitting a region is a diagram internal procedure and will just split the region into two child lanes in the given direction.
        /// All nodes contained here are contained in both lanes in the split direction.
        /// </summary>
        /// <param name="regionNodes">The nodes of the region to check for overlap constraints</param>
        /// <param name="orientation">the orientation to check, horizontal earns the nodes' Y and height value, vertical the nodes' X and width value</param>
        /// <param name="coordinate">the coordinate where the split should be positioned at</param>
        /// <returns>True if the nodes don't overlap the split point, false if there is an overlap and the region cannot be split here</returns>
        public bool SatisfiesRegionSplittNodesOverlapConstraint(IEnumerable<GraphNodeViewModel> regionNodes, OrientationKind orientation, double coordinate)
        {
            foreach (GraphNodeViewModel node in regionNodes)
            {
                if (orientation == OrientationKind.Vertical)
                {
                    // A vertical split line runs along x, so only each node's horizontal span is
                    // checked. Any node whose span contains the coordinate blocks the split.
                    if (Algorithm.LineContainsPoint(node.X, node.Width, coordinate))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Algorithm.LineContainsPoint(node.Y, node.VisibleHeight, coordinate))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if the region size satisfies the size constraints of min height and width of the region.
        /// This method is used when splitting a region in the direction of a horizontal or vertical lane in opposite direction
        /// to the lane split direction.
        /// </summary>
        /// <param name="coordinate">The position to split the region at</param>
        /// <param name="isVertical">True to split vertically, false to split horizontally</param>
        /// <returns>True when the region can be split there without constraint violation, false in any other case</returns>
        public bool SatisfiesSplittConstraintMinSize(double coordinate, bool isVertical)
        {
            var regionSize = isVertical ? DX : DY;
            // Both parts after the split must be strictly larger than LaneViewModel.MinWidth, and
            // that value is used for height too when splitting horizontally. A part of exactly
            // MinWidth is rejected. For example, with DX = 500 and MinWidth = 200, only
            // coordinates strictly between 200 and 300 pass.
            return regionSize - coordinate > LaneViewModel.MinWidth && coordinate > LaneViewModel.MinWidth;
        }

        #endregion

        /// <summary>
        /// Checks whether this region hard overlaps any other regions or nodes in the diagram.
        /// </summary>
        /// <returns>True if there are no overlaps and the region can be resized or moved without hard overlap constraint violation</returns>
        public bool SatisfiesRegionHardOverlapConstraint()
        {
            // Regions are compared by InstanceId, so this region never counts as an overlap with
            // itself.
            List<RegionViewModel> checkRegions = ParentDiagram.Regions.Where(r => r.InstanceId != InstanceId).ToList();
            List<GraphNodeViewModel> checkNodes = RegionNodesRecursive.ToList();
            // Nodes inside this region are taken out of the check, because the region is allowed
            // to cover its own nodes.
            List<GraphNodeViewModel> allNodesWithoutRegionNodes = checkNodes.Any() ? ParentDiagram.Nodes.Except(checkNodes).ToList() :  ParentDiagram.Nodes.ToList();
            return SatisfiesRegionHardOverlapConstraint(checkRegions, allNodesWithoutRegionNodes);
        }

        /// <summary>
        /// Checks whether this region hard overlaps any other regions or nodes in the diagram.
        /// </summary>
        /// <param name="regionsToCheck">A list of regions to check for overlapping</param>
        /// <param name="nodesToCheck">A list of nodes to check for overlapping</param>
        /// <returns>True if there are no overlaps and the region can be resized or moved without hard overlap constraint violation</returns>
        public bool SatisfiesRegionHardOverlapConstraint(List<RegionViewModel> regionsToCheck, List<GraphNodeViewModel> nodesToCheck)
        {
            return SatisfiesRegionHardOverlapConstraint(new Rectangle(X, Y, DX, DY), regionsToCheck, nodesToCheck);
        }

        /// <summary>
        /// Checks if the region satisfies region hard overlap constraints, that means the region and the lanes inside the region cannot
        /// affect overlapping regions in the diagram.
        /// </summary>
        /// <param name="rectangleToCheck">A rectangle to check, position and size</param>
        /// <param name="regionsToCheck">A list of regions to check for overlapping</param>
        /// <param name="nodesToCheck">A list of nodes to check for overlapping</param>
        /// <returns>True if there are no overlaps and the region can be resized or moved without hard overlap constraint violation</returns>
        public static bool SatisfiesRegionHardOverlapConstraint(Rectangle rectangleToCheck, List<RegionViewModel> regionsToCheck, List<GraphNodeViewModel> nodesToCheck)
        {
            bool hasRegions = regionsToCheck.Count != 0;
            bool hasNodes = nodesToCheck.Count != 0;
            // nothing to check against
            if (!hasRegions && !hasNodes)
            {
                return true;
            }

            // check all regions
            if (hasRegions)
            {
                foreach (RegionViewModel r in regionsToCheck)
                {
                    Rectangle rectRegion = new Rectangle(r.X, r.Y, r.DX, r.DY);
                    // The first intersecting region or node ends the check with false, so the
                    // result says nothing about how many overlaps there are.
                    if (rectangleToCheck.IntersectsWith(rectRegion, false))
                    {
                        return false;
                    }
                }
            }

            // check all nodes
            if (hasNodes)
            {
                foreach (GraphNodeViewModel n in nodesToCheck)
                {
                    Rectangle rectNode = new Rectangle(n.X, n.Y, n.Width, n.VisibleHeight);
                    if (rectangleToCheck.IntersectsWith(rectNode, false))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether this region soft overlaps any other regions or nodes in the diagram that intersect with this region.
        /// The method detects an intersection and checks whether the non-overlapping area is inside the node.
        /// The colored area is the allowed overlapping area, the non-colored area is the overlapping area that is not permitted.
        /// The constraint does not apply to regions and nodes that are completely overlapped by this region.
        /// </summary>
        /// <returns>True if the node is soft overlapping, false otherwise</returns>
        public bool SatisfiesRegionSoftOverlapConstraint()
        {
            List<RegionViewModel> checkRegions = ParentDiagram.Regions.Where(r => r.InstanceId != InstanceId).ToList();
            List<GraphNodeViewModel> checkNodes = RegionNodesRecursive.ToList();
            List<GraphNodeViewModel> allNodesWithoutRegionNodes = checkNodes.Any() ? ParentDiagram.Nodes.Except(checkNodes).ToList() : ParentDiagram.Nodes.ToList();
            return SatisfiesRegionSoftOverlapConstraint(checkRegions, allNodesWithoutRegionNodes);
        }

        /// <summary>
        /// Checks whether this region soft overlaps any other regions or nodes in the given lists that intersect with this region.
        /// </summary>
        /// <param name="regionsToCheck">A list of regions to check for overlapping</param>
        /// <param name="nodesToCheck">A list of nodes to check for overlapping</param>
        /// <returns>True if the node is soft overlapping, false otherwise</returns>
        public bool SatisfiesRegionSoftOverlapConstraint(List<RegionViewModel> regionsToCheck, List<GraphNodeViewModel> nodesToCheck)
        {
            return SatisfiesRegionSoftOverlapConstraint(new Rectangle(X, Y, DX, DY), regionsToCheck, nodesToCheck);
        }

        /// <summary>
        /// Checks whether the rectangle soft overlaps any other regions or nodes in the given lists that intersect with the rectangle.
        /// The method detects an intersection and checks whether the non-overlapping area is inside the node or region.
        /// The colored area is the allowed overlapping area, the non-colored area is the overlapping area that is not permitted.
        /// The constraint does not apply to regions and nodes that are completely overlapped by the rectangle.
        /// </summary>
        /// <param name="rectangleToCheck">A rectangle to check, position and size</param>
        /// <param name="regionsToCheck">A list of regions to check for overlapping</param>
        /// <param name="nodesToCheck">A list of nodes to check for overlapping</param>
        /// <returns>True if the node is soft overlapping, false otherwise</returns>
        public static bool SatisfiesRegionSoftOverlapConstraint(Rectangle rectangleToCheck, List<RegionViewModel> regionsToCheck, List<GraphNodeViewModel> nodesToCheck)
        {
            bool hasRegions = regionsToCheck.Count != 0;
            bool hasNodes = nodesToCheck.Count != 0;
            // nothing to check against
            if (!hasRegions && !hasNodes)
            {
                return true;
            }

            // check all regions
            if (hasRegions)
            {
                foreach (RegionViewModel r in regionsToCheck)
                {
                    Rectangle rectRegion = new Rectangle(r.X, r.Y, r.DX, r.DY);
                    // Other regions are held to the same rule as in the hard check: any
                    // intersection fails, even when the region is fully enclosed.
                    if (rectangleToCheck.IntersectsWith(rectRegion, false))
                    {
                        return false;
                    }
                }
            }

            // check all nodes
            if (hasNodes)
            {
                foreach (GraphNodeViewModel n in nodesToCheck)
                {
                    Rectangle rectNode = new Rectangle(n.X, n.Y, n.Width, n.VisibleHeight);
                    // A node that intersects the rectangle is only allowed when the rectangle
                    // fully contains it. The true flag is passed here, while the hard check passes
                    // false.
                    if (rectangleToCheck.IntersectsWith(rectNode, false) && !rectangleToCheck.Contains(rectNode, true))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the specified viewmodel to the lane's Elements collection when propertyName is "Elements"
        /// </summary>
        /// <param name="laneViewModel">The lane viewmodel to be added</param>
        /// <param name="propertyName">Property name to be updated - must be "Elements"</param>
        [Obsolete("This method is meant to allow C# console containment changes and will be removed as soon as possible in order to avoid confusion. Use the model.Add instead!")]
        public void AddLane(LaneViewModel laneViewModel, string propertyName)
        {
            if (laneViewModel == null)
            {
                throw new ArgumentNullException("laneViewModel");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            AddChild(laneViewModel, propertyName);
        }

        /// <summary>
        /// Removes the specified viewmodel form this viewmodel's Elements collection
        /// </summary>
        /// <param name="laneViewModel">The lane to remove</param>
        /// <returns>True if successful, otherwise false</returns>
        [Obsolete("This method is meant to allow C# console containment changes and will be removed as soon as possible in order to avoid confusion. Use the model.Remove instead!")]
        public bool RemoveLane(LaneViewModel laneViewModel)
        {
            if (laneViewModel == null)
            {
                throw new ArgumentNullException("laneViewModel");
            }

            return RemoveChild(laneViewModel);
        }

        /// <summary>
        /// Adds the specified viewmodel to the lane's Elements collection when propertyName is "Elements"
        /// </summary>
        /// <param name="refViewModel">The viewmodel to be added</param>
        /// <param name="propertyName">Property name to be updated</param>
        [Obsolete("This method is meant to allow C# console containment changes and will be removed as soon as possible in order to avoid confusion. Use the model.Add instead!")]
        public void AddNodeReference(NodeReferenceViewModel refViewModel, string propertyName)
        {
            if (refViewModel == null)
            {
                throw new ArgumentNullException("refViewModel");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            AddChild(refViewModel, propertyName);
        }

        /// <summary>
        /// Removes the specified viewmodel form this viewmodel's Elements collection
        /// </summary>
        /// <param name="refViewModel">The viewmodel to remove</param>
        /// <param name="deletedNodeRefs">This hashset tracks the not valid node references to make an efficient found state.</param>
        /// <returns>True if successful, otherwise false</returns>
        [Obsolete("This method is meant to allow C# console containment changes and will be removed as soon as possible in order to avoid confusion. Use the model.Remove instead!")]
        public bool RemoveNodeReference(NodeReferenceViewModel refViewModel, HashSet<NodeReferenceViewModel> deletedNodeRefs)
        {
            if (refViewModel == null)
            {
                throw new ArgumentNullException("refViewModel");
            }
            bool wasChanged = RemoveChild(refViewModel);
            if (wasChanged)
            {
                // A reference is recorded as deleted only when it was actually removed.
                deletedNodeRefs.Add(refViewModel);
            }
            return wasChanged;
        }

        #region Proxies

        // Those proxy methods are extracted to base class and should be used until the type is clear
        protected String NodeReferenceCollectionVMTypeFullName
        {
            get
            {
                // This throws when the type carries no NodeReferenceContext attribute, because
                // First is used on it.
                return NodeReferenceContextAttribute.GetFromType(GetType()).First().CollectionViewModelTypeFullName;
            }
        }
        protected String NodeReferenceOwnerCollectionName
        {
            get
            {
                return NodeReferenceContextAttribute.GetFromType(GetType()).First().OwnerPropertyName;
            }
        }
        #endregion

        #region AfterLoad

        /// <inheritdoc/>
        protected override void AfterCopyFromViewData(ViewData viewData)
        {
            // Read-only status depends on the loaded EntityId, so bindings are refreshed after
            // loading.
            FirePropertyChanged(nameof(IsRegionReadOnly));
        }

        #endregion

        #region Sizing methods
        /// <summary>
        /// Gets a boolean depending on whether EntityId from Diagram and region are set to read-only
        /// The write-right gets used to decide may change.
        /// </summary>
        public bool IsRegionReadOnly
        {
            get
            {
                // A region becomes read-only when either it or its diagram lacks write access.
                // Missing ids do not make it read-only.
                if ((EntityId != null) && (!EntityId.HasWriteAccessKind()))
                    return true;

                DiagramViewModel diaViewModel = ParentDiagram;
                if ((diaViewModel != null) && (diaViewModel.EntityId != null) && (!diaViewModel.EntityId.HasWriteAccessKind()))
                    return true;

                return false;
            }
        }
        #endregion Sizing methods

        #region Copy Paste
        /// <summary>
        /// Gets whether or not this viewmodel is temporary (no EntityId defined)
        /// </summary>
        public bool IsTemporary
        {
            get { return EntityId == null; }
        }
        #endregion
    }
}
