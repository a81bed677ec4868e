/*
 * Collects, for one parent node and one side direction, the connection infos of the node's
 * subnodes that face that side, and precomputes the usable span of that side between its two
 * corner margins. The constructor fills the list once from GetSubNodes and fixes the span.
 * Relevance starts at AlwaysAffected, the enum's zero value, and IsShrinkAffected starts false,
 * until callers assign them.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// List of node connections coming from a specific direction. Additionally some precalculated value that mostly depend
    /// on the direction.
    /// </summary>
    internal class SubNodeInfoList : List<ConnectionInfo>
    {
        private readonly GraphNodeViewModel _parentNode;
        private readonly RoutingParam _routingParam;
        private readonly Direction _direction;
        private readonly double _startCoordinate;
        private readonly double _length;
        private readonly bool _isDirectionShiftDirection;
        private EdgeRelevance _relevance;
        private bool _isShrinkAffected;

        public SubNodeInfoList(GraphNodeViewModel parentNode, RoutingParam routingParam, Direction direction, bool isShiftDirection)
        {
            _routingParam = routingParam;
            _parentNode = parentNode;
            _direction = direction;
            _isDirectionShiftDirection = isShiftDirection;
            // Left and Right lists measure along X using Width; every other direction measures
            // along Y using VisibleHeight.
            if (direction == Direction.Left || direction == Direction.Right)
            {
                _startCoordinate = parentNode.DiagramRelativeX + parentNode.CornerMargin;
                // The corner margin is removed at both ends: X 100, width 80 and margin 10 give
                // start 110, length 60 and end 170.
                _length = parentNode.Width - 2.0 * parentNode.CornerMargin;
            }
            else
            {
                _startCoordinate = parentNode.DiagramRelativeY + parentNode.CornerMargin;
                _length = parentNode.VisibleHeight - 2.0 * parentNode.CornerMargin;
            }

            // Only subnodes whose own direction equals this list's direction are added, in the
            // order GetSubNodes yields them.
            foreach (var subnode in parentNode.GetSubNodes().Where(sn => sn.GetSubNodeDirection() == direction))
            {
                Add(new ConnectionInfo(subnode, parentNode));
            }
        }

        public Direction Direction => _direction;

        /// <summary>
        /// Returns the flag given to the constructor; nothing in this class reads it.
        /// </summary>
        public bool IsDirectionShiftDirection => _isDirectionShiftDirection;

        /// <summary>
        /// Where packet starts.
        /// </summary>
        public double StartCoordinate => _startCoordinate;

        /// <summary>
        /// Where packet ends.
        /// </summary>
        public double EndCoordinate => _startCoordinate + _length;

        /// <summary>
        /// Length of exit (considering corner margin).
        /// </summary>
        public double Length => _length;

        /// <summary>
        /// True if node shape needs to be changed (e.g. expanded).
        /// </summary>
        public bool IsShrinkAffected
        {
            get => _isShrinkAffected;

            set => _isShrinkAffected = value;
        }

        public EdgeRelevance Relevance
        {
            get => _relevance;

            set => _relevance = value;
        }

        public RoutingParam RoutingParam => _routingParam;

        public GraphNodeViewModel ParentNode => _parentNode;
    }
}
