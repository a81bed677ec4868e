/*
 * Bundles the inputs of one routing pass: nodes, edge parts and regions split into lists to move,
 * to route or to keep fixed, plus the move offset, optional new node position and resize and
 * expansion flags. AllNodes, AllEdges and AllRegions join those lists on first access and cache
 * the result, so later edits to the source lists or reassigned properties are not seen. Among the
 * lists they join, only SubNodesToMove may be null; any other null list makes Enumerable.Concat
 * throw ArgumentNullException.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram.CommonRouting
{
    public class RoutingParam
    {
        public List<GraphNodeViewModel> NodesToMove { get; set; }
        public List<GraphNodeViewModel> SubNodesToMove { get; set; }
        public List<GraphNodeViewModel> FixedNodes { get; set; }
        public List<GraphEdgePartViewModel> EdgePartsToMove { get; set; }
        public List<GraphEdgePartViewModel> EdgePartsToRoute { get; set; }
        public List<GraphEdgePartViewModel> FixedEdgeParts { get; set; }
        public List<GraphEdgePartViewModel> ParentEdgePartsToMove { get; set; }
        public List<RegionViewModel> RegionsToMove { get; set; }
        public List<RegionViewModel> FixedRegions { get; set; }
        public double DX { get; set; }
        public double DY { get; set; }
        public double? NewNodeX { get; set; }
        public double? NewNodeY { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public bool NodeShapeChanged { get; set; }
        public bool NodeExpanded { get; set; }
        public bool NodeCollapsed { get; set; }
        public bool IsMoveOrResizeOfNode { get; set; }
        /// <summary>
        /// True when the node was expanded, collapsed, or both flags are set.
        /// </summary>
        public bool NodeExpansionChanged
        {
            get { return NodeExpanded || NodeCollapsed; }
        }

        #region routing spatial memory protected member variables

        /// <summary>
        /// Caches for the All properties; null until first read.
        /// </summary>
        private List<GraphNodeViewModel> _allNodes;
        private List<GraphEdgePartViewModel> _allEdges;
        private List<RegionViewModel> _allRegions;

        #endregion

        #region public properties

        public List<GraphNodeViewModel> AllNodes
        {
            get
            {
                if (_allNodes == null)
                {
                    // Order is moved, sub, fixed; e.g. 2 nodes to move, null sub nodes and 3 fixed
                    // nodes give 5 entries with the moved ones first.
                    _allNodes = NodesToMove.Concat(SubNodesToMove ?? new List<GraphNodeViewModel>()).Concat(FixedNodes).ToList();
                }
                return _allNodes;
            }
        }

        public List<GraphEdgePartViewModel> AllEdges
        {
            get
            {
                if (_allEdges == null)
                {
                    // Order is moved, routed, fixed; ParentEdgePartsToMove is not part of this
                    // list.
                    _allEdges = EdgePartsToMove.Concat(EdgePartsToRoute).Concat(FixedEdgeParts).ToList();
                }
                return _allEdges;
            }
        }

        public List<RegionViewModel> AllRegions
        {
            get
            {
                if (_allRegions == null)
                {
                    // Moved regions come before fixed ones.
                    _allRegions = RegionsToMove.Concat(FixedRegions).ToList();
                }
                return _allRegions;
            }
        }

        #endregion
    }
}
