/*
 * Holds a node's rectangle in orientation-relative coordinates: the "Shift" axis is the one
 * perpendicular to the orientation (Y when Horizontal, X when Vertical) and the "Stretch" axis is
 * the other one. Bounds are copied from the node once at construction, and `Inverse` swaps the two
 * axes. `GetNodeParametersAfterMove` produces moved or resized copies, scaling the deltas by the
 * `ResizeMode` signs. Derived margin bounds inset each edge by `CornerMargin`, and the sub-node
 * checks ask the underlying node for its sub-node direction.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaCommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Node parameters in orientation specific coordinates.
    /// </summary>
    class NodeParameters
    {
        public NodeParameters(GraphNodeViewModel node, Orientation orientation, ResizeMode resizeMode = null)
        {
            Node = node;
            Orientation = orientation;

            // Horizontal maps shift to Y and stretch to X. For example, a node at X=10, Y=20 with
            // width 100 and visible height 40 gets shift bounds 20..60 and stretch bounds 10..110;
            // Vertical swaps these.
            if (orientation == Orientation.Horizontal)
            {
                TopOrLeftBound_Shift = node.DiagramRelativeY;
                BottomOrRightBound_Shift = node.DiagramRelativeY + node.VisibleHeight;
                TopOrLeftBound_Stretch = node.DiagramRelativeX;
                BottomOrRightBound_Stretch = node.DiagramRelativeX + node.Width;
            }
            else
            {
                TopOrLeftBound_Shift = node.DiagramRelativeX;
                BottomOrRightBound_Shift = node.DiagramRelativeX + node.Width;
                TopOrLeftBound_Stretch = node.DiagramRelativeY;
                BottomOrRightBound_Stretch = node.DiagramRelativeY + node.VisibleHeight;
            }

            CornerMargin = node.CornerMargin;

            // Without an explicit mode, `SimpleMove` is used, so the sign properties below come
            // from that mode.
            ResizeMode = resizeMode ?? ResizeMode.SimpleMove;

            IsSubNode = node.IsSubNode();
        }

        public NodeParameters Inverse
        {
            get
            {
                // The shallow clone keeps the same `Node` and `ResizeMode` references. Flipping
                // the orientation while swapping the shift and stretch bounds describes the same
                // rectangle seen from the other axis.
                var result = this.MemberwiseClone() as NodeParameters;
                result.Orientation = CommonUtilities.GetInverseOrientation(result.Orientation);
                result.TopOrLeftBound_Shift = this.TopOrLeftBound_Stretch;
                result.TopOrLeftBound_Stretch = this.TopOrLeftBound_Shift;
                result.BottomOrRightBound_Shift = this.BottomOrRightBound_Stretch;
                result.BottomOrRightBound_Stretch = this.BottomOrRightBound_Shift;
                return result;
            }
        }

        public GraphNodeViewModel Node { get; private set; }
        public Orientation Orientation { get; private set; }
        public double BottomOrRightBound_Shift { get; private set; }
        public double TopOrLeftBound_Shift { get; private set; }
        public double BottomOrRightBound_Stretch { get; private set; }
        public double TopOrLeftBound_Stretch { get; private set; }
        public double CornerMargin { get; private set; }
        public ResizeMode ResizeMode { get; private set; }

        /// <summary>
        /// Each sign picks the `ResizeMode` component that matches its axis: shift uses the DY and
        /// DHeight components when Horizontal, and stretch uses DX and DWidth.
        /// </summary>
        public double SignDPosition_Shift
        {
            get
            {
                return Orientation == Orientation.Horizontal ? ResizeMode.SignDY : ResizeMode.SignDX;
            }
        }

        public double SignDLength_Shift
        {
            get
            {
                return Orientation == Orientation.Horizontal ? ResizeMode.SignDHeight : ResizeMode.SignDWidth;
            }
        }

        public double SignDPosition_Stretch
        {
            get
            {
                return Orientation == Orientation.Horizontal ? ResizeMode.SignDX : ResizeMode.SignDY;
            }
        }

        public double SignDLength_Stretch
        {
            get
            {
                return Orientation == Orientation.Horizontal ? ResizeMode.SignDWidth : ResizeMode.SignDHeight;
            }
        }

        /// <summary>
        /// Each margin bound moves its edge inward by `CornerMargin`. Shift bounds 20..60 with a
        /// margin of 5 give 25..55. A margin larger than half the length makes the top/left margin
        /// bound exceed the bottom/right one.
        /// </summary>
        public double BottomOrRightMarginBound_Shift { get { return BottomOrRightBound_Shift - CornerMargin; } }
        public double TopOrLeftMarginBound_Shift { get { return TopOrLeftBound_Shift + CornerMargin; } }

        public double BottomOrRightMarginBound_Stretch { get { return BottomOrRightBound_Stretch - CornerMargin; } }
        public double TopOrLeftMarginBound_Stretch { get { return TopOrLeftBound_Stretch + CornerMargin; } }

        public double Length_Stretch { get { return BottomOrRightBound_Stretch - TopOrLeftBound_Stretch; } }
        public double Length_Shift { get { return BottomOrRightBound_Shift - TopOrLeftBound_Shift; } }

        public double Middle_Stretch { get { return (TopOrLeftBound_Stretch + BottomOrRightBound_Stretch) / 2; } }
        public double Middle_Shift { get { return (TopOrLeftBound_Shift + BottomOrRightBound_Shift) / 2; } }

        public bool IsSubNode { get; private set; }

        /// <summary>
        /// Gets node parameters after node movement.
        /// </summary>
        /// <param name="deltaShift">The delta shift.</param>
        /// <param name="deltaStretch">The delta stretch.</param>
        public NodeParameters GetNodeParametersAfterMove(double deltaShift, double deltaStretch)
        {
            // `Length_Shift` and `Length_Stretch` are read from this unchanged instance, not from
            // the clone. With shift 20..60 and deltaShift 10, signs (position 1, length 0) give
            // 30..70, a move. Signs (0, 1) give 20..70, a resize of the bottom/right edge.
            var result = this.MemberwiseClone() as NodeParameters;
            result.TopOrLeftBound_Shift = TopOrLeftBound_Shift + deltaShift * SignDPosition_Shift;
            result.BottomOrRightBound_Shift = result.TopOrLeftBound_Shift + Length_Shift + deltaShift * SignDLength_Shift;
            result.TopOrLeftBound_Stretch = TopOrLeftBound_Stretch + deltaStretch * SignDPosition_Stretch;
            result.BottomOrRightBound_Stretch = result.TopOrLeftBound_Stretch + Length_Stretch + deltaStretch * SignDLength_Stretch;
            return result;
        }

        /// <summary>
        /// Returns true when the sub-node direction is Undetermined, Left or Right, and false for
        /// Top, Bottom or any other direction. The method reads `Node` directly and does not check
        /// `IsSubNode` first.
        /// </summary>
        public bool IsTopOrBottomAllowedOnSubNode()
        {
            var subNodeDirection = Node.GetSubNodeDirection();
            switch (subNodeDirection)
            {
                case Direction.Undetermined:
                case Direction.Left:
                case Direction.Right:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirrors the method above: Undetermined, Top and Bottom allow left/right attachment, and
        /// every other direction does not.
        /// </summary>
        public bool IsLeftOrRightAllowedOnSubNode()
        {
            var subNodeDirection = Node.GetSubNodeDirection();
            switch (subNodeDirection)
            {
                case Direction.Undetermined:
                case Direction.Top:
                case Direction.Bottom:
                    return true;
                default:
                    return false;
            }
        }
    }
}
