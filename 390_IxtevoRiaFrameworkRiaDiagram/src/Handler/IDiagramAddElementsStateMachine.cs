using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// The expected order is Init, then QueryDialog, then ProcessSelection, or Cancel at any step.
    /// The insert position is relative to the diagram's top-left corner.
    /// </summary>
    public interface IDiagramAddElementsStateMachine
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="diagramViewModel">The diagram to be initialized.</param>
        /// <param name="insertPosition">The insert position of the new element relative to diagram's top left corner.</param>
        void Init(DiagramViewModel diagramViewModel, SemanticPoint insertPosition);

        /// <summary>
        /// Querys the data of the nodes which have to be selected.
        /// </summary>
        /// <returns>The model which include all objects which can be selected.</returns>
        ViewModel QueryDialog(DiagramViewModel contextViewModel);

        /// <summary>
        /// Processes the selection of the node data which should be added.
        /// </summary>
        /// <param name="dialogModel">Handler class.</param>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="executeAsnyc">Whether the addition should be done asynchronously or not.</param>
        void ProcessSelection(DiagramViewModel contextViewModel, ViewModel dialogModel, bool executeAsnyc);

        /// <summary>
        /// Cancels without error message
        /// </summary>
        void Cancel();
    }
}
