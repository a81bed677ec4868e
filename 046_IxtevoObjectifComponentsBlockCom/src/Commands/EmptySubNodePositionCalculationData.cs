/*
 * Computes offset positions for small sub-nodes, such as ports, placed on the border of a
 * container node. Callers set the container, sub-node size, corner margin, spacing and count, then
 * call GetEmptyBorderPositions. Slots are first laid out without overlap along two sides, with
 * mirrored copies on the opposite sides, stopping once enough are found. If that is still short,
 * further slots are generated by stepping earlier ones by half a sub-node height around the
 * border. The result holds at least SubNodeCount slots and may hold more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    class EmptySubNodePositionCalculationData
    {
        private GraphNodeViewModel _ContainerNode;

        public GraphNodeViewModel ContainerNode
        {
            get { return _ContainerNode; }
            // The size is captured only when a different node is assigned, using CollapsedHeight
            // while the node is not expanded. Later changes to the same node's dimensions are not
            // seen, so assign the node just before computing positions.
            set
            {
                if (_ContainerNode != value)
                {
                    _ContainerNode = value;
                    ContainerNodeSize = new Size(_ContainerNode.Width, _ContainerNode.IsExpanded ? _ContainerNode.Height : _ContainerNode.CollapsedHeight);
                }
            }
        }

        public Size ContainerNodeSize { get; private set; }

        public Size SubNodeSize { get; set; }

        public int SubNodeCount { get; set; }

        public int NodeOffset { get; set; }

        public double ContainerCornerMargin { get; set; }

        /// <summary>
        /// Gives the lowest slot on each side, starting ContainerCornerMargin along the edge. Top
        /// and Left slots straddle the edges at x 0 and y 0 by half a sub-node, while Right and
        /// Bottom straddle the edges at the container width and height. Any other side gives the
        /// default point.
        /// </summary>
        public SemanticPoint GetMinPosition(Direction containerSide)
        {
            switch (containerSide)
            {
                case Direction.Top: return new SemanticPoint(-(SubNodeSize.Width / 2), ContainerCornerMargin);
                case Direction.Left: return new SemanticPoint(ContainerCornerMargin,  - (SubNodeSize.Height / 2));
                case Direction.Right: return new SemanticPoint(ContainerNodeSize.Width - SubNodeSize.Width / 2, ContainerCornerMargin);
                case Direction.Bottom: return new SemanticPoint(ContainerCornerMargin, ContainerNodeSize.Height - SubNodeSize.Height / 2);
                default: return new SemanticPoint();
            }
        }

        /// <summary>
        /// maxX comes from the container height and bounds y on the Top and Right sides; maxY comes
        /// from the width and bounds x on Left and Bottom. With a 100 by 60 container, 20 by 20
        /// sub-nodes and margin 3, maxX is 60-3-20=37 and maxY is 100-3-20=77.
        /// </summary>
        public SemanticPoint GetMaxPosition(Direction containerSide)
        {
            double maxX = ContainerNodeSize.Height - ContainerCornerMargin - SubNodeSize.Height;
            double maxY = ContainerNodeSize.Width - ContainerCornerMargin - SubNodeSize.Width;

            switch (containerSide)
            {
                case Direction.Top: return new SemanticPoint(- (SubNodeSize.Width / 2), maxX);
                case Direction.Right: return new SemanticPoint(ContainerNodeSize.Width - SubNodeSize.Width / 2, maxX);
                case Direction.Left: return new SemanticPoint(maxY, - (SubNodeSize.Height / 2));
                case Direction.Bottom: return new SemanticPoint(maxY, ContainerNodeSize.Height - SubNodeSize.Height / 2);
                default: return new SemanticPoint();
            }
        }

        /// <summary>
        /// For each of the four sides this returns the same point as GetMinPosition, and the layout
        /// methods use it as the starting slot of that side.
        /// </summary>
        public SemanticPoint GetInitialSubNodePosition(Direction targetSide)
        {
            switch (targetSide)
            {
                case Direction.Top: return new SemanticPoint(-(SubNodeSize.Width / 2), ContainerCornerMargin);
                case Direction.Right: return new SemanticPoint(ContainerNodeSize.Width - SubNodeSize.Width / 2, ContainerCornerMargin);
                case Direction.Left: return new SemanticPoint(ContainerCornerMargin, -(SubNodeSize.Height / 2));
                case Direction.Bottom: return new SemanticPoint(ContainerCornerMargin, ContainerNodeSize.Height - SubNodeSize.Height / 2);
                default: return new SemanticPoint();
            }
        }

        /// <summary>
        /// Non-overlapping slots come first, and the rotating fill runs only if they number fewer
        /// than SubNodeCount. As a result the returned list never holds fewer than SubNodeCount
        /// slots.
        /// </summary>
        public List<DirectedSemanticPoint> GetEmptyBorderPositions()
        {
            var result = CalculateEmptyPositionsWithoutOverlapping(this);

            if (result.Count < SubNodeCount)
            {
                FillRemainingSubNodePositionsByRotating(this, result);
            }
            return result;
        }

        /// <summary>
        /// Lays slots along Top, mirrors them on Right, then lays slots along Left and mirrors them
        /// on Bottom. It returns after any of these four batches once the count reaches
        /// SubNodeCount, so it can return more than needed; with SubNodeCount 0 it returns the Top
        /// batch.
        /// </summary>
        private List<DirectedSemanticPoint> CalculateEmptyPositionsWithoutOverlapping(EmptySubNodePositionCalculationData calcData)
        {
            var emptyBorderPositions = new List<DirectedSemanticPoint>();

            var leftTopCorner = calcData.GetInitialSubNodePosition(Direction.Top);

            var positionCoordinate = leftTopCorner.Y;
            var orthogonalCoordinate = leftTopCorner.X;

            var northBorder = new List<DirectedSemanticPoint>();

            var maximumPosition = calcData.GetMaxPosition(Direction.Top).Y;
            // A slot fits while its start plus one height stays within the maximum, which already
            // subtracts one height. In the 100 by 60 example with offset 5, y 3 fits (23 <= 37)
            // but the next y, 28, gives 48, so Top holds one slot at (-10,3).
            while (positionCoordinate + calcData.SubNodeSize.Height <= maximumPosition)
            {
                northBorder.Add(new DirectedSemanticPoint(orthogonalCoordinate, positionCoordinate, Direction.Top));
                positionCoordinate += calcData.SubNodeSize.Height + calcData.NodeOffset;
            }

            emptyBorderPositions.AddRange(northBorder);

            if (emptyBorderPositions.Count >= calcData.SubNodeCount)
            {
                return emptyBorderPositions;
            }

            // Right slots are the Top ones shifted by the container width, so (-10,3) becomes
            // (90,3).
            emptyBorderPositions.AddRange(northBorder.Select(cur => new DirectedSemanticPoint(cur.X + calcData.ContainerNodeSize.Width, cur.Y, Direction.Right)));

            if (emptyBorderPositions.Count >= calcData.SubNodeCount)
            {
                return emptyBorderPositions;
            }

            var leftUpperCorner = calcData.GetInitialSubNodePosition(Direction.Left);

            positionCoordinate = leftUpperCorner.Y;
            orthogonalCoordinate = leftUpperCorner.X;

            var eastBorder = new List<DirectedSemanticPoint>();

            maximumPosition = calcData.GetMaxPosition(Direction.Left).X;
            // The same rule applies in x against maxY. In the example x 3, 28 and 53 fit (73 <=
            // 77) and 78 does not, giving three Left slots at y -10.
            while (orthogonalCoordinate + calcData.SubNodeSize.Width <= maximumPosition)
            {
                eastBorder.Add(new DirectedSemanticPoint(orthogonalCoordinate, positionCoordinate, Direction.Left));
                orthogonalCoordinate += calcData.SubNodeSize.Width + calcData.NodeOffset;
            }

            emptyBorderPositions.AddRange(eastBorder);

            if (emptyBorderPositions.Count >= calcData.SubNodeCount)
            {
                return emptyBorderPositions;
            }

            // Bottom slots are the Left ones shifted by the container height, which puts them at y
            // 50 in the example and brings the total to eight slots.
            emptyBorderPositions.AddRange(eastBorder.Select(cur => new DirectedSemanticPoint(cur.X, cur.Y + calcData.ContainerNodeSize.Height, Direction.Bottom)));

            return emptyBorderPositions;
        }

        /// <summary>
        /// Adds slots until SubNodeCount is reached, and these may overlap earlier ones. Each new
        /// slot is derived from the earlier slot at currentIndex by moving half a sub-node height
        /// along that slot's side, then jumping to the start of the next side when it passes the
        /// side's limit.
        /// </summary>
        private void FillRemainingSubNodePositionsByRotating(EmptySubNodePositionCalculationData calcData, List<DirectedSemanticPoint> emptyPositions)
        {
            var normalMargin = calcData.SubNodeSize.Height / 2;
            var currentIndex = 0;

            // Needs at least one starting slot; with none, the top side's initial slot is used.
            if (emptyPositions.Count == 0 && calcData.SubNodeCount > 0)
            {
                var initialTop = calcData.GetInitialSubNodePosition(Direction.Top);
                emptyPositions.Add(new DirectedSemanticPoint(initialTop.X, initialTop.Y, Direction.Top));
            }
            while (emptyPositions.Count < calcData.SubNodeCount)
            {
                var x = emptyPositions[currentIndex].X;
                var y = emptyPositions[currentIndex].Y;
                var defaultSide = Direction.Undetermined;

                // The side is derived from the coordinates, not from the stored Direction. Left of
                // x 0 is Top, past the width is Right, above y 0 is Left and below the height is
                // Bottom. A slot matching none of these is copied unchanged with Undetermined.
                if (x < 0)
                {
                    defaultSide = Direction.Top;
                }
                else if (x + calcData.SubNodeSize.Width > calcData.ContainerNodeSize.Width)
                {
                    defaultSide = Direction.Right;
                }
                else if (y < 0)
                {
                    defaultSide = Direction.Left;
                }
                else if (y + calcData.SubNodeSize.Height > calcData.ContainerNodeSize.Height)
                {
                    defaultSide = Direction.Bottom;
                }

                // Top adds to y and wraps to Bottom, Right subtracts from y and wraps to Left,
                // Left subtracts from x and wraps to Top, and Bottom adds to x and wraps to Right.
                // In the example with ten sub-nodes, (-10,3) yields (-10,13,Top). The slot (90,3)
                // steps to y -7, below margin 3, so it wraps to (13,-10,Left).
                if (defaultSide == Direction.Top)
                {
                    y += normalMargin;
                    if (y > calcData.GetMaxPosition(Direction.Top).Y)
                    {
                        var rightUpperCorner = calcData.GetInitialSubNodePosition(Direction.Bottom);
                        x = rightUpperCorner.X + normalMargin;
                        y = rightUpperCorner.Y;
                        defaultSide = Direction.Bottom;
                    }
                }
                else if (defaultSide == Direction.Right)
                {
                    y -= normalMargin;
                    if (y < calcData.GetMinPosition(Direction.Right).Y)
                    {
                        var rightLowerCorner = calcData.GetInitialSubNodePosition(Direction.Left);
                        x = rightLowerCorner.X + normalMargin;
                        y = rightLowerCorner.Y;
                        defaultSide = Direction.Left;
                    }
                }
                else if (defaultSide == Direction.Left)
                {
                    x -= normalMargin;
                    if (x < calcData.GetMinPosition(Direction.Left).X)
                    {
                        var leftLowerCorner = calcData.GetInitialSubNodePosition(Direction.Top);
                        x = leftLowerCorner.X;
                        y = leftLowerCorner.Y + normalMargin;
                        defaultSide = Direction.Top;
                    }
                }
                else if (defaultSide == Direction.Bottom)
                {
                    x += normalMargin;
                    if (x > calcData.GetMaxPosition(Direction.Bottom).X)
                    {
                        var leftUpperCorner = calcData.GetInitialSubNodePosition(Direction.Right);
                        x = leftUpperCorner.X;
                        y = leftUpperCorner.Y + normalMargin;
                        defaultSide = Direction.Right;
                    }
                }
                var semanticPoint = new DirectedSemanticPoint(x, y, defaultSide);
                emptyPositions.Add(semanticPoint);
                currentIndex++;
            }
        }
    }
}
