using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;


namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Builds a node for an element that already exists, identified by its entity id. It does not
    /// create the semantic element itself.
    /// </summary>
    public interface IDiagramAddNodeHandler
    {
        /// <summary>
        /// Creates the node for the semantic element id.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="semanticElementId">The semantic element id.</param>
        /// <returns>A new node view model</returns>
        GraphNodeViewModel CreateNodeForSemanticElementId(DiagramViewModel diagramViewModel, EntityId semanticElementId);
    }
}
