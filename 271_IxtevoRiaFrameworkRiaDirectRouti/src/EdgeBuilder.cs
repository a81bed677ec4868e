/*
 * Builds the two waypoints of a straight edge: each end is where the line between the two node
 * centres meets that node's outline, as computed by ShapeCalculations.GetIntersectionPoint.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Position = Ixtevo.RiaFramework.RiaDiagram.Position;

    internal static class EdgeBuilder
    {
        internal static Position[] GetDirectWaypoints(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            Position[] waypoints = new Position[2];

            // Centres use VisibleHeight rather than Height; for example, X 0, Width 100, Y 0 and
            // VisibleHeight 40 give (50, 20).
            Position positionOfStart = new Position(sourceNode.X + sourceNode.Width / 2, sourceNode.Y + sourceNode.VisibleHeight / 2);
            Position positionOfEnd = new Position(targetNode.X + targetNode.Width / 2, targetNode.Y + targetNode.VisibleHeight / 2);

            // The source end is aimed at the target's centre and the target end at the source's
            // centre, so both ends lie on one line.
            waypoints[0] = ShapeCalculations.GetIntersectionPoint(sourceNode, positionOfEnd);
            waypoints[1] = ShapeCalculations.GetIntersectionPoint(targetNode, positionOfStart);

            return waypoints;
        }
    }
}
