using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// public interface that must be implemented by all node view model extensions.
    /// Implementing extensions of extendable node view model will respectively invoke
    /// the methods defined in this method to decide if the extension can be added to diagram
    /// and update the target view model collection by the extension method to be implemented.
    /// </summary>
    public interface IDiagramNodeContextBuilder : IViewModelExtension
    {
        /// <summary>
        /// Checks if a node can be created for the given element of enumeration of context elements. 
        /// </summary>
        /// <param name="contextElementViewDataFullName"></param>
        /// <returns>True, if a node can be created otherwise false</returns>
        bool CanBuildContextNode(string contextElementViewDataFullName);

        /// <summary>
        /// Calculates the direction within a diagram, which is used to place a node.
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="directionName"></param>
        Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName);

        /// <summary>
        /// Creates a node for a given element of enumeration of context elements and adds it to the target collection.
        /// </summary>
        /// <param name="diagram">The target diagram (optional parameter, can be null)</param>
        /// <param name="semanticElementId">EntityId of the semantic element</param>
        GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId);

        /// <summary>
        /// Returns the FullName of the ViewData for which this extension is applicable
        /// </summary>
        /// <returns></returns>
        string GetNodeContextViewDataFullName();
    }
}
