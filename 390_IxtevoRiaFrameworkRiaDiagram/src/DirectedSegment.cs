using System;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Represents a segment of a polyline with direction.
    /// </summary>
    public class DirectedSegment
    {
        /// <summary>
        /// Instantiates a new instance with specific source and target positions and segmentIndex
        /// in a polyline.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="segmentIndex"></param>
        public DirectedSegment(Position source, Position target, int segmentIndex)
        {
            SourcePosition = source;
            TargetPosition = target;
            SegmentIndex = segmentIndex;

            // Equal X is taken to mean vertical; all other segments count as horizontal, so the
            // segments are assumed to be axis-aligned. Comparing doubles exactly means a tiny X
            // difference makes the segment horizontal.
            Orientation = source.X == target.X ? OrientationKind.Vertical : OrientationKind.Horizontal;
            // Length is measured along the single axis only. Example: (2,1) to (2,6) gives 5; a
            // diagonal (0,0) to (3,4) gives 3, not 5.
            SegmentLength = source.X == target.X ? Math.Abs(source.Y - target.Y) : Math.Abs(source.X - target.X);
        }

        /// <summary>
        /// Gets the source position coordinates of the segment.
        /// </summary>
        public Position SourcePosition { get; private set; }

        /// <summary>
        /// Gets the target position coordinates of the segment.
        /// </summary>
        public Position TargetPosition { get; private set; }

        /// <summary>
        /// Gets the orientation of the segment (vertical or horizontal).
        /// </summary>
        public OrientationKind Orientation { get; private set; }

        /// <summary>
        /// Position of the segment in its polyline. This one can be set after construction, unlike
        /// the other properties.
        /// </summary>
        public int SegmentIndex { get; set; }

        /// <summary>
        /// Gets the length of the segment.
        /// </summary>
        public double SegmentLength { get; private set; }
    }
}
