/*
 * Finds a free spot for a node next to a fixed node in two steps: MoveNodeToInitialPosition sets a
 * starting point one gap beyond the fixed node, then PlaceNode searches outward from that point
 * until the node no longer overlaps any other node of its diagram. The search writes each
 * candidate into the node's own X and Y before testing it, so the node ends at the first free
 * candidate. PlaceNode must run after MoveNodeToInitialPosition, because it takes the node's
 * current position as its origin.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
  internal static class NodePositioner
  {
    #region ------------------------------ Constants ------------------------------
    /// <summary>
    /// Gap between the fixed node and the starting position of the placed node.
    /// </summary>
    const double MINIMUM_DISTANCE = 50;
    /// <summary>
    /// Step size of the search, both sideways and added to the node's size when moving to the next
    /// row or column.
    /// </summary>
    const double RASTER_DISTANCE = 20;
    /// <summary>
    /// Factor on the distance to the next row or column; sideways drift must exceed it before the
    /// search moves one row further out.
    /// </summary>
    const double DISTANCE_WEIGHT = 1.5;
    #endregion ------------------------------ Constants ------------------------------
    #region ------------------------------ Methods ------------------------------
    /// <summary>
    /// Dispatches on direction; any value other than the four handled ones throws.
    /// </summary>
    public static void PlaceNode(GraphNodeViewModel node, Direction nodeDirection)
    {
      switch (nodeDirection)
      {
        case Direction.Bottom:
          PlaceNodeAtBottom(node);
          break;
        case Direction.Top:
          PlaceNodeAtTop(node);
          break;
        case Direction.Right:
          PlaceNodeAtRight(node);
          break;
        case Direction.Left:
          PlaceNodeAtLeft(node);
          break;
        default:
          throw new System.Exception("NodeDirection unknown.");
      }
    }

    /// <summary>
    /// Scans rows below the origin, each row one VisibleHeight plus RASTER_DISTANCE lower, trying
    /// two candidates per pass that drift apart sideways in steps of RASTER_DISTANCE; it returns
    /// only once a candidate does not overlap.
    /// </summary>
    private static void PlaceNodeAtBottom(GraphNodeViewModel node)
    {
      Position nullPos = new Position(node.X, node.Y);
      Position standardTestPos = new Position(node.X, node.Y + node.VisibleHeight + RASTER_DISTANCE);
      Position movingLeftTestPos = new Position(nullPos.X, nullPos.Y);
      Position movingRightTestPos = new Position(nullPos.X, nullPos.Y);
      while (true)
      {
        // Example with VisibleHeight 40: the next row lies 60 below, so the limit is 90. Lateral
        // drift of 20, 40, 60 and 80 stays in the current row; at 100 the search restarts centred
        // one row lower and the limit becomes 180.
        while (nullPos.GetDistance(standardTestPos) * DISTANCE_WEIGHT <= nullPos.GetDistance(movingLeftTestPos))
        {
          standardTestPos.Offset(0, node.VisibleHeight + RASTER_DISTANCE);
          movingLeftTestPos = new Position(nullPos.X, movingLeftTestPos.Y + node.VisibleHeight + RASTER_DISTANCE);
          movingRightTestPos = new Position(nullPos.X, movingRightTestPos.Y + node.VisibleHeight + RASTER_DISTANCE);
        }
        // The candidate is written into the node first because the overlap test reads the node's
        // own position.
        node.X = movingLeftTestPos.X;
        node.Y = movingLeftTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        node.X = movingRightTestPos.X;
        node.Y = movingRightTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        // Both candidates move 20 per pass in opposite directions, so their distances from the
        // origin stay equal and the inner loop's test on one covers both.
        movingLeftTestPos.Offset(RASTER_DISTANCE, 0);
        movingRightTestPos.Offset(-RASTER_DISTANCE, 0);
      }
    }
    /// <summary>
    /// Same search as PlaceNodeAtBottom, with rows stepping upward by VisibleHeight plus
    /// RASTER_DISTANCE.
    /// </summary>
    private static void PlaceNodeAtTop(GraphNodeViewModel node)
    {
      Position nullPos = new Position(node.X, node.Y);
      Position standardTestPos = new Position(node.X, node.Y - node.VisibleHeight - RASTER_DISTANCE);
      Position movingLeftTestPos = new Position(nullPos.X, nullPos.Y);
      Position movingRightTestPos = new Position(nullPos.X, nullPos.Y);
      while (true)
      {
        while (nullPos.GetDistance(standardTestPos) * DISTANCE_WEIGHT <= nullPos.GetDistance(movingLeftTestPos))
        {
          standardTestPos.Offset(0, -1 * node.VisibleHeight - RASTER_DISTANCE);
          movingLeftTestPos = new Position(nullPos.X, movingLeftTestPos.Y - node.VisibleHeight - RASTER_DISTANCE);
          movingRightTestPos = new Position(nullPos.X, movingRightTestPos.Y - node.VisibleHeight - RASTER_DISTANCE);
        }
        node.X = movingLeftTestPos.X;
        node.Y = movingLeftTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        node.X = movingRightTestPos.X;
        node.Y = movingRightTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        movingLeftTestPos.Offset(RASTER_DISTANCE, 0);
        movingRightTestPos.Offset(-RASTER_DISTANCE, 0);
      }
    }
    /// <summary>
    /// Same search turned sideways: columns step right by Width plus RASTER_DISTANCE, and the two
    /// candidates drift up and down.
    /// </summary>
    private static void PlaceNodeAtRight(GraphNodeViewModel node)
    {
      Position nullPos = new Position(node.X, node.Y);
      Position standardTestPos = new Position(node.X + node.Width + RASTER_DISTANCE, node.Y);
      Position movingUpTestPos = new Position(nullPos.X, nullPos.Y);
      Position movingDownTestPos = new Position(nullPos.X, nullPos.Y);
      while (true)
      {
        while (nullPos.GetDistance(standardTestPos) * DISTANCE_WEIGHT <= nullPos.GetDistance(movingUpTestPos))
        {
          standardTestPos.Offset(node.Width + RASTER_DISTANCE, 0);
          movingUpTestPos = new Position(movingUpTestPos.X + node.Width + RASTER_DISTANCE, nullPos.Y);
          movingDownTestPos = new Position(movingDownTestPos.X + node.Width + RASTER_DISTANCE, nullPos.Y);
        }
        node.X = movingUpTestPos.X;
        node.Y = movingUpTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        node.X = movingDownTestPos.X;
        node.Y = movingDownTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        movingUpTestPos.Offset(0, -RASTER_DISTANCE);
        movingDownTestPos.Offset(0, RASTER_DISTANCE);
      }
    }
    /// <summary>
    /// Mirror of PlaceNodeAtRight, with columns stepping left.
    /// </summary>
    private static void PlaceNodeAtLeft(GraphNodeViewModel node)
    {
      Position nullPos = new Position(node.X, node.Y);
      Position standardTestPos = new Position(node.X - node.Width - RASTER_DISTANCE, node.Y);
      Position movingUpTestPos = new Position(nullPos.X, nullPos.Y);
      Position movingDownTestPos = new Position(nullPos.X, nullPos.Y);
      while (true)
      {
        while (nullPos.GetDistance(standardTestPos) * DISTANCE_WEIGHT <= nullPos.GetDistance(movingUpTestPos))
        {
          standardTestPos.Offset(-1 * node.Width - RASTER_DISTANCE, 0);
          movingUpTestPos = new Position(movingUpTestPos.X - node.Width - RASTER_DISTANCE, nullPos.Y);
          movingDownTestPos = new Position(movingDownTestPos.X - node.Width - RASTER_DISTANCE, nullPos.Y);
        }
        node.X = movingUpTestPos.X;
        node.Y = movingUpTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        node.X = movingDownTestPos.X;
        node.Y = movingDownTestPos.Y;
        if (!NodeOverlapsOtherNode(node)) { return; }
        movingUpTestPos.Offset(0, -RASTER_DISTANCE);
        movingDownTestPos.Offset(0, RASTER_DISTANCE);
      }
    }

    /// <summary>
    /// Tests against every other node of the same diagram, skipping only the node itself by
    /// reference.
    /// </summary>
    private static bool NodeOverlapsOtherNode(GraphNodeViewModel node)
    {
      return node.ParentDiagram.GetNodes().Where(n => n != node).Any(n => CommonNodeUtilities.DoNodesOverlap(n, node));
    }

    /// <summary>
    /// Starts from the fixed node's diagram-relative position; below and right offset by the fixed
    /// node's size, above and left by the placed node's size, so either way MINIMUM_DISTANCE
    /// separates the two edges.
    /// </summary>
    public static void MoveNodeToInitialPosition(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace, Direction nodeDirection)
    {
      Position nodePos = new Position(fixedNode.DiagramRelativeX, fixedNode.DiagramRelativeY);
      switch (nodeDirection)
      {
        case Direction.Bottom:
          nodePos.Offset(0, fixedNode.VisibleHeight + MINIMUM_DISTANCE);
          break;
        case Direction.Top:
          nodePos.Offset(0, -1 * nodeToPlace.VisibleHeight - MINIMUM_DISTANCE);
          break;
        case Direction.Right:
          nodePos.Offset(fixedNode.Width + MINIMUM_DISTANCE, 0);
          break;
        case Direction.Left:
          nodePos.Offset(-1 * nodeToPlace.Width - MINIMUM_DISTANCE, 0);
          break;
        default:
          throw new System.Exception("NodeDirection unknown");
      }
      nodeToPlace.X = nodePos.X;
      nodeToPlace.Y = nodePos.Y;
    }

    #endregion ------------------------------ Methods ------------------------------
  }
}
