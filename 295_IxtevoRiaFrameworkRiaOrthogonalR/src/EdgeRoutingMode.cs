using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Describes previous edge part routing mode.
    /// </summary>
    internal enum EdgeRoutingMode
    {
        /// <summary>
        /// Edge part endpoint is fixed at node border. 
        /// The edge part might or might not contribute to node expansion.
        /// </summary>
        Fixed,

        /// <summary>
        /// Edge part connects fixed endpoints and will be routed on demand.
        /// The edge part might or might not contribute to node expansion.
        /// </summary>
        ToMove,

        /// <summary>
        /// Edge part connects fixed endpoints and will be routed on demand with respect to <see cref="RoutingParam"/>.
        /// This mode causes the edge part to be shifted.
        /// This mode only applies to recursive edge parts (<see cref="GraphEdgePartViewModel.IsRecursiveLink"/>).
        /// The edge part might or might not contribute to node expansion.
        /// <seealso cref="OrthogonalLayout.EdgeShiftMode"/>
        /// </summary>
        ToRoute
    }
}
