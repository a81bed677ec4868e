using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Provides a node builder for the graphical appearence of a node in a diagram on which a model object is dropped.
    /// </summary>
    public interface IDiagramNodeDroppable : IViewModelExtension
    {
        /// <summary>
        /// Checks whether the given dragViewModel can be dropped for the provided targetDiagramViewModel
        /// </summary>
        /// <param name="targetDiagramViewModel">The target diagram viewmodel</param>
        /// <param name="dragViewModel">The view model which should be dropped</param>
        /// <returns>Whether the given dragViewModel can be dropped</returns>
        bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel);

        /// <summary>
        /// Builds the node corresponding to a dropt model object for the provided diagram
        /// </summary>
        /// <param name="targetDiagramViewModel">The diagram on which the drop happened</param>
        /// <param name="dragViewModel">The view model which was drop</param>
        /// <param name="dropDeltaX"></param>
        /// <param name="dropDeltaY"></param>
        /// <returns>The created node view model</returns>
        GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY);

        /// <summary>
        /// Builds the node corresponding to a dropt model object for the provided diagram
        /// </summary>
        /// <param name="targetDiagramViewModel">The diagram on which the drop happened</param>
        /// <param name="dragViewModel">The view model which was drop</param>
        /// <returns>The created node view model</returns>
        GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel);

        /// <summary>
        /// Returns which type of node view model (e.g. BoxViewModel) this extension targets
        /// </summary>
        Type TargetNodeViewModelType { get; }
    }
}
