using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
    /// <summary>
    /// This holds node comparisons and geometry shared by the routing helpers.
    /// </summary>
    public class CommonNodeUtilities
    {
        /// <summary>
        /// Determines whether the two nodes are equivalent.
        /// </summary>
        /// <param name="node1">First node.</param>
        /// <param name="node2">Second node.</param>
        /// <returns>True if nodes match exactly, taking entity IDs into account.</returns>
        public static bool AreEqual(GraphNodeViewModel node1, GraphNodeViewModel node2)
        {
            if (node1 == null)
            {
                // Two null nodes count as equal.
                return node2 == null;
            }

            if (node2 == null)
            {
                return false;
            }

            if (node1 is MultiEdgePseudoNode)
            {
                // Pseudo nodes are matched only by reference. A separately created pseudo node for
                // the same fork never matches.
                return node2 is MultiEdgePseudoNode && ReferenceEquals(node1, node2);
            }

            if (node1.EntityId != null && node2.EntityId != null)
            {
                return node1.EntityId.EqualsIgnoreVersion(node2.EntityId);
            }

            // If either node lacks an entity ID, both are compared by intermediary ID, even if one
            // side has an entity ID.
            return node1.IntermediaryId == node2.IntermediaryId;
        }

        /// <summary>
        /// Determines whether the bounding boxes of the two input nodes overlap.
        /// </summary>
        /// <param name="node1">First node.</param>
        /// <param name="node2">Second node.</param>
        /// <returns>True, if node1 and node2 overlap, false otherwise.</returns>
        internal static bool DoNodesOverlap(GraphNodeViewModel node1, GraphNodeViewModel node2)
        {
            // Boxes that only touch at an edge count as overlapping because the comparisons use
            // >=. Height is taken from VisibleHeight.
            return (node2.X + node2.Width >= node1.X) &&
                (node1.X + node1.Width >= node2.X) &&
                (node2.Y + node2.VisibleHeight >= node1.Y) &&
                (node1.Y + node1.VisibleHeight >= node2.Y);
        }
    }
}
