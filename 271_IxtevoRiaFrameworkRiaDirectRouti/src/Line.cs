using System;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    /// <summary>
    /// Used to define infinite lines. .NET does not support infinite line shapes, only line segments, hence this class.
    /// </summary>
    /// <remarks>
    /// Line equation is based on the form <code>(y - y0)/(x - x0) = (y1 - y0)/(x1 - x0)</code>, where (x0, y0) and (x1, y1) are
    /// the coordinates of two distinct points on the line.
    /// </remarks>
    internal class Line
    {
        /// <summary>
        /// Position on the line.
        /// </summary>
        public Position Start { get; set; }
        /// <summary>
        /// Normalized direction vector of the line, whose length is 1.
        /// </summary>
        public Position NormalizedDirectionVector { get; set; }

        public double X0 { get { return Start.X; } }
        public double Y0 { get { return Start.Y; } }
        public double DX { get { return NormalizedDirectionVector.X; } }
        public double DY { get { return NormalizedDirectionVector.Y; } }

        /// <summary>
        /// Creates a line with startPoint as first point on the line and nextPoint as second point on the line. This constructor transforms nextPoint into 
        /// a normalized direction vector pointing from startPoint to nextPoint.
        /// </summary>
        public Line(Position startPoint, Position nextPoint)
            : this(startPoint, nextPoint, false)
        {
        }

        /// <summary>
        /// Creates a line with startPoint as first point on the line and nextPoint as second point on the line.
        /// If isSecondParameterDirectionVector is true, nextPoint must be a direction vector and it will be normalized.
        /// </summary>
        public Line(Position startPoint, Position nextPoint, bool isSecondParameterDirectionVector)
        {
            // Both points are cloned, so later edits to the caller's positions do not move this
            // line and the nudge below does not alter the caller's point.
            Position start = startPoint.Clone();
            Position next = nextPoint.Clone();

            // Coinciding points would give a zero-length direction and a division by zero below.
            // The second point is moved by 0.1 on both axes instead, so the line then runs
            // diagonally at 45 degrees.
            if (!isSecondParameterDirectionVector && start.X == next.X && start.Y == next.Y)
            {
                next.X += 0.1;
                next.Y += 0.1;
            }

            // After the nudge this check can only fail if adding 0.1 leaves the coordinates
            // unchanged, which can happen for very large values.
            if (!isSecondParameterDirectionVector && start == next)
                throw new ArgumentException("Position arguments must differ.");

            // A zero direction vector cannot be normalized, since its length would be 0.
            if (isSecondParameterDirectionVector && next == new Position())
                throw new ArgumentException("Direction Vector must not be 0.");

            // A direction of (3, 4) has length 5 and normalizes to (0.6, 0.8).
            Position directionVector = isSecondParameterDirectionVector ? next : new Position(next.X - start.X, next.Y - start.Y);
            double length = Math.Sqrt(directionVector.X * directionVector.X + directionVector.Y * directionVector.Y);
            NormalizedDirectionVector = new Position(directionVector.X / length, directionVector.Y / length);
            Start = start;
        }
    }
}
