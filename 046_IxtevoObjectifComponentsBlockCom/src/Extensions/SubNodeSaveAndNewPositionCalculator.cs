/*
 * Computes the position of the next sub-node around a parent node from the previous one's
 * position, stepping it clockwise along the parent's border. GetPosition finds the side the old
 * sub-node sits on by matching one coordinate to that side's fixed line. It moves the sub-node 20
 * units along that side and wraps onto the next side once the corner margin is reached. Without a
 * parent, both coordinates simply grow by 20.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    public static class SubNodeSaveAndNewPositionCalculator
    {
        /// <summary>
        /// This is the step along a side when a parent exists. DefaultNodeDelta is the diagonal
        /// step used without a parent.
        /// </summary>
        private const long DefaultSubNodeDelta = 20;
        private const long DefaultNodeDelta = 20;

        public static SemanticPoint GetPosition(GraphNodeViewModel parentNode, long oldX, long oldY, long subNodeHeight, long nodeOffset = 0)
        {
            if (parentNode == null)
            {
                // Example: with no parent, the old point (40, 60) gives (60, 80).
                return new SemanticPoint(oldX + DefaultNodeDelta, oldY + DefaultNodeDelta);
            }

            return GetPositionInternal(parentNode, oldX, oldY, subNodeHeight, nodeOffset);
        }

        private static SemanticPoint GetPositionInternal(GraphNodeViewModel parentNode, long oldX, long oldY, long subNodeHeight, long nodeOffset = 0)
        {
            // Sizes are truncated to whole units, so a width of 100.7 counts as 100.
            long parentWidth = (long)parentNode.Width;
            long parentHeight = (long)parentNode.VisibleHeight;
            long parentCornerMargin = (long)parentNode.CornerMargin;

            // Half the sub-node height centres it on the border line. With height 10 and no node
            // offset, the left and top lines lie at -5, and for width 100 the right line lies at
            // 95.
            long positionOffset = subNodeHeight / 2;

            // Sides are tried in the order left, right, top, bottom, so a sub-node on a corner
            // that matches two lines is treated as the first side that matches.
            if (oldX == GetTopLeftPosition(positionOffset, nodeOffset)) // SubNode left of the Parent-Node
            {
                return GetPositionInternal(Direction.Left, positionOffset, nodeOffset, oldY, parentWidth, parentHeight, parentCornerMargin);
            }
            if (oldX == GetRightBottomPosition(parentWidth, positionOffset, nodeOffset)) // SubNode right of the Parent-Node
            {
                return GetPositionInternal(Direction.Right, positionOffset, nodeOffset, oldY, parentWidth, parentHeight, parentCornerMargin);
            }
            if (oldY == GetTopLeftPosition(positionOffset, nodeOffset)) // SubNode top of the Parent-Node
            {
                return GetPositionInternal(Direction.Top, positionOffset, nodeOffset, oldX, parentWidth, parentHeight, parentCornerMargin);
            }
            if (oldY == GetRightBottomPosition(parentHeight, positionOffset, nodeOffset)) // SubNode bottom of the Parent-Node
            {
                return GetPositionInternal(Direction.Bottom, positionOffset, nodeOffset, oldX, parentWidth, parentHeight, parentCornerMargin);
            }

            // A point on none of the four lines is returned unchanged.
            return new SemanticPoint(oldX, oldY);
        }

        private static SemanticPoint GetPositionInternal(Direction direction, long positionOffset, long nodeOffset, long movingPosition, long parentWidth, long parentHeight, long parentCornerMargin)
        {
            switch (direction)
            {
                // The left side moves up. Once the new Y would reach the corner margin, the
                // sub-node jumps onto the top line just past the margin. Example with margin 10
                // and line -5: (-5, 25) becomes (11, -5).
                case Direction.Left:
                    if (IsLeftBottomConstraintReached(movingPosition - DefaultSubNodeDelta, parentCornerMargin))
                    {
                        return new SemanticPoint(ChangeToTopRight(parentCornerMargin), GetTopLeftPosition(positionOffset, nodeOffset));
                    }
                    return new SemanticPoint(GetTopLeftPosition(positionOffset, nodeOffset), movingPosition - DefaultSubNodeDelta);

                // The top side moves right until width minus margin, then jumps to the right line
                // at Y equal to margin plus one.
                case Direction.Top:
                    if (IsTopRightConstraintReached(movingPosition + DefaultSubNodeDelta, parentWidth - parentCornerMargin))
                    {
                        return new SemanticPoint(GetRightBottomPosition(parentWidth, positionOffset, nodeOffset), ChangeToTopRight(parentCornerMargin));
                    }
                    return new SemanticPoint(movingPosition + DefaultSubNodeDelta, GetTopLeftPosition(positionOffset, nodeOffset));

                // The right side moves down until height minus margin, then jumps to the bottom
                // line at X equal to width minus margin minus one.
                case Direction.Right:
                    if (IsTopRightConstraintReached(movingPosition + DefaultSubNodeDelta, parentHeight - parentCornerMargin))
                    {
                        return new SemanticPoint(ChangeToBottomLeft(parentWidth, parentCornerMargin), GetRightBottomPosition(parentHeight, positionOffset, nodeOffset));
                    }
                    return new SemanticPoint(GetRightBottomPosition(parentWidth, positionOffset, nodeOffset), movingPosition + DefaultSubNodeDelta);

                // The bottom side moves left until the margin, then jumps to the left line at Y
                // equal to height minus margin minus one, closing the clockwise loop.
                case Direction.Bottom:
                    if (IsLeftBottomConstraintReached(movingPosition - DefaultSubNodeDelta, parentCornerMargin))
                    {
                        return new SemanticPoint(GetTopLeftPosition(positionOffset, nodeOffset), ChangeToBottomLeft(parentHeight, parentCornerMargin));
                    }
                    return new SemanticPoint(movingPosition - DefaultSubNodeDelta, GetRightBottomPosition(parentHeight, positionOffset, nodeOffset));

                default:
                    throw new System.Exception("Not implemented");
            }
        }

        private static long GetTopLeftPosition(long positionOffset, long nodeOffset)
        {
            return (-1 * (nodeOffset + positionOffset));
        }

        private static long GetRightBottomPosition(long widthOrHeight, long positionOffset, long nodeOffset)
        {
            return widthOrHeight + nodeOffset - positionOffset;
        }

        private static long ChangeToTopRight(long cornerMargin)
        {
            return cornerMargin + 1;
        }

        private static long ChangeToBottomLeft(long widthOrHeight, long cornerMargin)
        {
            return widthOrHeight - cornerMargin - 1;
        }

        private static bool IsLeftBottomConstraintReached(long expectedPosition, long marginPosition)
        {
            return expectedPosition <= marginPosition;
        }

        private static bool IsTopRightConstraintReached(long expectedPosition, long marginPosition)
        {
            return expectedPosition >= marginPosition;
        }
    }
}
