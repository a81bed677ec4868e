using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using System;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// The single flags start at bit 1 (value 2), so None, which is 0, never overlaps with a real
    /// flag. The combined members group the flags by axis and by kind.
    /// </summary>
    [Flags]
    public enum NodeAlignmentKind
    {
        None = 0,
        /// <summary>
        /// AlignTop is 2, AlignLeft 4, and so on, doubling up to DistributeVertical at 256.
        /// </summary>
        AlignTop = 0x00000001 << 1,
        AlignLeft = AlignTop << 1,
        AlignBottom = AlignLeft << 1,
        AlignRight = AlignBottom << 1,
        AlignHorizontalCenter = AlignRight << 1,
        AlignVerticalCenter = AlignHorizontalCenter << 1,
        DistributeHorizontal = AlignVerticalCenter << 1,
        DistributeVertical = DistributeHorizontal << 1,
        /// <summary>
        /// Horizontal gathers the operations that move nodes along the x axis. Vertical gathers
        /// those that move them along the y axis.
        /// </summary>
        Horizontal = NodeAlignmentKind.AlignLeft | NodeAlignmentKind.AlignRight | NodeAlignmentKind.AlignHorizontalCenter | NodeAlignmentKind.DistributeHorizontal,
        Vertical = NodeAlignmentKind.AlignTop | NodeAlignmentKind.AlignBottom | NodeAlignmentKind.AlignVerticalCenter | NodeAlignmentKind.DistributeVertical,
        Align = NodeAlignmentKind.AlignTop | NodeAlignmentKind.AlignLeft | NodeAlignmentKind.AlignBottom | NodeAlignmentKind.AlignRight | NodeAlignmentKind.AlignVerticalCenter | NodeAlignmentKind.AlignHorizontalCenter,
        Distribute = NodeAlignmentKind.DistributeHorizontal | NodeAlignmentKind.DistributeVertical,
        All = NodeAlignmentKind.Align | NodeAlignmentKind.Distribute
    }

    /// <summary>
    /// Like NodeAlignmentKind, the single flags start at value 2. Width and Height each combine
    /// their minimum and maximum flags.
    /// </summary>
    [Flags]
    public enum NodeResizeKind
    {
        None = 0,
        ResizeMinWidth = 0x00000001 << 1,
        ResizeMaxWidth = ResizeMinWidth << 1,
        ResizeMinHeight = ResizeMaxWidth << 1,
        ResizeMaxHeight = ResizeMinHeight << 1,
        Width = NodeResizeKind.ResizeMinWidth | NodeResizeKind.ResizeMaxWidth,
        Height = NodeResizeKind.ResizeMinHeight | NodeResizeKind.ResizeMaxHeight,
        All = NodeResizeKind.Width | NodeResizeKind.Height
    }

    /// <summary>
    /// The numeric values are explicit and Undetermined is 0. Reordering the members therefore does
    /// not change stored or compared values.
    /// </summary>
    public enum Direction
    {
        Undetermined = 0,
        Left = 1,
        Top = 2,
        Right = 3,
        Bottom = 4
    }

    /// <summary>
    /// The values are explicit, so stored numbers keep their meaning if the members are reordered.
    /// </summary>
    public enum ResizeAction
    {
        Resize = 0,
        Shift = 1,
        InverseShift = 2,
        ShiftAndResize = 3
    }

    public enum LabelConstraint
    {
        None,
        Clockwise,
        Counterclockwise
    }

    /// <summary>
    /// The values are explicit, so persisted label types stay stable.
    /// </summary>
    public enum LabelType
    {
        Edge = 0,
        Source = 1,
        Target = 2,
        Common = 3,
        Unique = 4,
        SourceCardinality = 5,
        TargetCardinality = 6
    }

    /// <summary>
    /// This interface defines the routing interface facaded by the RiaDiagram DLL.
    /// </summary>
    public interface IRoutingStrategy
    {
        /// <summary>
        /// Routes a new edge into a given diagram, taking into account the already-existing edges
        /// and nodes in the diagram.
        /// Adds the new edge to the target diagram's list of edges.
        /// </summary>
        /// <param name="edge">The new edge to insert into the diagram.</param>
        void RouteNewEdge(GraphEdgeViewModel edge);

        /// <summary>
        /// Routes a new edge part and initializes it with default values.
        /// </summary>
        /// <param name="edgePart">The edge part to be routed.</param>
        /// <param name="waypointIndex">The index of the waypoint if the edge part has a source at waypoint.</param>
        /// <param name="isWaypointClicked">Is waypoint marked as a source.</param>
        /// <param name="node">The node to which subnode is connected</param>
        /// <param name="edgePartToRoot">First not subnode edge part starting from root node</param>
        void RouteNewEdgePart(GraphEdgePartViewModel edgePart, int waypointIndex, bool isWaypointClicked,GraphNodeViewModel node, GraphEdgePartViewModel edgePartToRoot, bool startAtNode);

        /// <summary>
        /// Forces the given edge to stick to its given constraints, which are used to setup its layout.
        /// Constraints are not directly editable in the diagram, but can exist if the underlying
        /// semantic element has an arranger based on the RiaDiagram service's predefined arranger types.
        /// May remove waypoints from the given edge.
        /// </summary>
        /// <param name="edgePart">The edgePart for which to force its constraints.</param>
        void ForceEdgeConstraints(GraphEdgePartViewModel edgePart);

        /// <summary>
        /// Forces only the corner margin constraints of an edge part
        /// </summary>
        /// <param name="edgePart">The edgePart for which to force its corner margin.</param>
        void ForceEdgeConstraints(GraphEdgePartViewModel edgePart, bool considerOnlyCornerMarginConstraint);

        /// <summary>
        /// Moves a segment of a given edge by a specified amount and attempts to correct
        /// for collisions and compact routing.
        /// </summary>
        /// <param name="edgePart">The edgePart part from which to move a segment.</param>
        /// <param name="segmentIndex">The segment index of the segment to move.</param>
        /// <param name="dx">The amount to move the segment in the X direction.</param>
        /// <param name="dy">The amound to move the segment in the Y direction.</param>
        /// <param name="resolveCrossedWaypoints">Specifies whether to allow waypoints that cross the segment
        /// to remain in their current spot, or whether to move them along with the segment.</param>
        void MoveEdgeSegment(GraphEdgePartViewModel edgePart, int segmentIndex, double dx, double dy, bool resolveCrossedWaypoints);

        /// <summary>
        /// Moves a waypoint by a specified amount and attempts to correct for collisions and compact routing.
        /// </summary>
        /// <param name="edgePart">The edgePart part in which the waypoint lies.</param>
        /// <param name="waypointIndex">The index of the waypoint to move.</param>
        /// <param name="dx">The amount to move the waypoint's X coordinate.</param>
        /// <param name="dy">The amount to move the waypoint's Y coordinate.</param>
        /// <param name="resolveCrossedWaypoints">Specifies whether to allow waypoints that cross the segment
        /// to remain in their current spot, or whether to move them along with the segment.</param>
        void MoveWaypoint(GraphEdgePartViewModel edgePart, int waypointIndex, double dx, double dy, bool resolveCrossedWaypoints);

        /// <summary>
        /// Sets the positions of the edges in the diagram based on forced node positions, and then
        /// routes the edges around their respective nodes.
        /// </summary>
        /// <param name="routingRoutingParameter">Contains all necessary parameters for layouting diagram nodes and edges.</param>
        void RouteEdgesAndMoveNodes(RoutingParam routingRoutingParameter);

        /// <summary>
        /// Sets the position of the subnode in the given node, and then
        /// routes the subnode by using the context edge part.
        /// </summary>
        /// <param name="routingParameter">Contains all necessary parameters for layouting diagram node's subnode and edge part.</param>
        void RouteSubNode(RoutingParam routingParameter);

        /// <summary>
        /// Calculate the index for the given edge to lay-out the label topmost in the stack of labels of the given edge.
        /// Depends on the all other edges affecting the target node of the given edge if it is an edge with a distinct target node.
        /// </summary>
        /// <param name="edge"></param>
        void CalculateEdgeLabelIndex(GraphEdgeViewModel edge);

        /// <summary>
        /// Forces a label to stick to its given constraints, and undoes any movement performed on the label.
        /// This is used to reset labels to their default position if the user drags them, but later changes
        /// the layout of the diagram such that the label should return to its default position.
        /// </summary>
        /// <param name="edgePart">The edge part for which to force label constraints.</param>
        /// <param name="labelType">The label type to force constraints on.</param>
        /// <param name="setToDefaultPosition">A flag indicating whether or not to set the label to its default position.</param>
        void ForceLabelConstraints(GraphEdgePartViewModel edgePart, LabelType labelType, bool setToDefaultPosition);

        /// <summary>
        /// Initializes all the labels of an edge part based on the current values of the labels in the view model.
        /// Marks labels that have changed as "label moved," and thus constrains them to stay in place.
        /// </summary>
        /// <param name="edgePart">The edge part for which to initialize labels.</param>
        void InitAllLabels(GraphEdgePartViewModel edgePart);

        /// <summary>
        /// Merges two edge parts belonging to the same multi edge and shared a path hop-by-hop between source and target node.
        /// The merged edge part routing includes all waypoints from both parts.
        /// </summary>
        /// <param name="parentSharedPart">Upper half of merge candidates.</param>
        /// <param name="childPartToUpdate">Bottom half of merge candidates.</param>
        void MergeTwoEdgeParts(MultiEdgeSharedPartViewModel parentSharedPart, GraphEdgePartViewModel childPartToUpdate);

        /// <summary>
        /// Move node in the given diagram depending on the direction top, left, bottom, right and routes the edges connected to the node.
        /// </summary>
        /// <param name="fixedNode">Node where the new node should be placed relative to</param>
        /// <param name="nodeToPlace">Node to place</param>
        /// <param name="nodeDirection">Direction of placement</param>
        void PlaceNodeRelativeToFixedNode(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace,
            Direction nodeDirection);

        /// <summary>
        /// Moves a region with a given delta and adjusts the regions sub nodes accordingly.
        /// </summary>
        /// <param name="region">The region which should be moved.</param>
        /// <param name="dx">The difference of the x-coordinates</param>
        /// <param name="dy">The difference of the y-coordinates</param>
        /// <param name="resizeMode">Wheter the resize action should be "Resize" or "InverseShift"</param>
        void MoveResizeRegion(RegionViewModel region, double dx, double dy, ResizeMode resizeMode);

        /// <summary>
        /// Moves/Resizes lanes according to the given parameters.
        /// </summary>
        /// <param name="parameters">The parameters for the lanes which should be moved/resized.</param>
        void MoveResizeLanes(IEnumerable<LaneResizeParam> parameters);

        /// <summary>
        /// Moves/Resizes a lane according to the given parameters.
        /// </summary>
        /// <param name="param">The parameters for the lane which should be moved/resized.</param>
        void MoveResizeLane(LaneResizeParam param);

        /// <summary>
        /// Checks if the given pseudo node lies within some node, arranging or region
        /// </summary>
        /// <param name="pseudoNode">The pseudonode to check</param>
        /// <returns>true if it lies within some node, arranging or region</returns>
        bool LiesWithinSomeNode(MultiEdgePseudoNode pseudoNode);

        /// <summary>
        /// Checks if the given recursive multi edge lies within the root-node itself.
        /// </summary>
        /// <param name="recursiveLinkCandidate">The recursive link edge part</param>
        /// <returns>true if recursive edge is placed within the root node</returns>
        bool RecursiveLinkLiesWithinSomeNode(GraphEdgePartViewModel recursiveLinkCandidate);

        /// <summary>
        /// Inserts a waypoint with adjusting the routing of the edge to the new waypoint position
        /// </summary>
        /// <param name="edgePart">The edgePart to modify.</param>
        /// <param name="segmentIndex">The index of the segment where the waypoint should be inserted</param>
        /// <param name="position">Position of the new waypoint</param>
        void InsertWaypoint(GraphEdgePartViewModel edgePart, int segmentIndex, Position position);


        /// <summary>
        /// Remove the waypoint with adjusting the routing of the neighboured edge geometary to fit
        /// </summary>
        /// <param name="edgePart">The edgePart to modify.</param>
        /// <param name="waypointIndex">The index of the waypoint to remove</param>
        void RemoveWaypoint(GraphEdgePartViewModel edgePart, int waypointIndex);


        /// <summary>
        /// Returns a value indicating whether the diagram handler is supports inserting and removing of single waypoints.
        /// </summary>
        /// <remarks>If RoutingMode is ManhattenOcto, true is returned else false</remarks>
        /// <value>Whether single waypoints are supported or not.</value>
        bool DoesSupportInsertingAndRemovingSingleWaypoints { get; }



        /// <summary>
        /// Returns a value indicating whether the diagram handler is supports movement of subnodes in a subnode constraint.
        /// </summary>
        /// <remarks>If RoutingMode is ManhattenOcto, true is returned else false</remarks>
        /// <value>Whether single waypoints are supported or not.</value>
        bool DoesSupportSubNodeConstraints { get; }


        /// <summary>
        /// Finds out how much a segment can be moved given a movement delta
        /// </summary>
        /// <param name="contextEdge">The edge part to which the segment belongs</param>
        /// <param name="deltaX">The intended x-delta</param>
        /// <param name="deltaY">The intended y-delta</param>
        /// <param name="segmentIndex">The segment's index</param>
        /// <param name="actualDeltaX">The amount that the segment can be moved along the x-axis</param>
        /// <param name="actualDeltaY">The amount that the segment can be moved along the y-axis</param>
        /// <param name="isHorizontalRelevant">Shows whether horizontal part are relevant in the delta-calculation</param>
        /// <param name="isVerticalRelevant">Shows whether vertical part are relevant in the delta-calculation</param>
        void CalculateActualDeltaOfSegmentMove(GraphEdgePartViewModel contextEdge, double deltaX, double deltaY,
            int segmentIndex, ref double actualDeltaX, ref double actualDeltaY, ref bool isHorizontalRelevant, ref bool isVerticalRelevant);

        /// <summary>
        /// Finds out how much a waypoint can be moved given a movement delta
        /// </summary>
        /// <param name="contextEdge">The edge part to which the waypoint belongs</param>
        /// <param name="deltaX">The intended x-delta</param>
        /// <param name="deltaY">The intended y-delta</param>
        /// <param name="waypointIndex">The waypoint's index</param>
        /// <param name="actualDeltaX">The amount that the waypoint can be moved along the x-axis</param>
        /// <param name="actualDeltaY">The amount that the waypoint can be moved along the y-axis</param>
        /// <param name="isHorizontalRelevant">Shows whether horizontal part are relevant in the delta-calculation</param>
        /// <param name="isVerticalRelevant">Shows whether vertical part are relevant in the delta-calculation</param>
        void CalculateActualDeltaOfWaypointMove(GraphEdgePartViewModel contextEdge, double deltaX, double deltaY,
            int waypointIndex, ref double actualDeltaX, ref double actualDeltaY, ref bool isHorizontalRelevant,
            ref bool isVerticalRelevant);
             }
}
