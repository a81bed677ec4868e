using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Interface used to declare classes capable of extending GraphNodeViewModel objects by adding new 
    /// behviori aspects to those node view models without knowing their concrete types.
    /// </summary>
    public interface IDiagramElementNodeBuilder : IViewModelExtension
    {
        /// <summary>
        /// Checks whether the given elementViewModel can be added for the provided targetDiagramViewModel
        /// </summary>
        /// <param name="targetDiagramViewModel">The target diagram viewmodel</param>
        /// <param name="elementViewModel">The view model to be added</param>
        /// <returns>Whether the given elementViewModel can be added</returns>
        bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel,
            ViewModel elementViewModel);

        /// <summary>
        /// Builds the node corresponding to an addable element for the provided diagram
        /// </summary>
        /// <param name="targetDiagramViewModel">The view model to extend.</param>
        /// <param name="elementViewModel">The view model to add</param>
        /// <param name="nodePositionX">node X position</param>
        /// <param name="nodePositionY">node Y position</param>
        /// <returns>The created node view model</returns>
        GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel,
            ViewModel elementViewModel, double nodePositionX, double nodePositionY);

        /// <summary>
        /// Returns which type of node view model (e.g. BoxViewModel) this extension targets
        /// </summary>
        Type TargetNodeViewModelType { get; }

        /// <summary>
        /// Gets semantic stereotypes for a to create element.
        /// </summary>
        IEnumerable<string> SemanticStereotypeNames { get; }

        /// <summary>
        /// Gets semantic entity types, which may be inserted (e.g. CAPRI PVDs).
        /// </summary>
        IEnumerable<string> VisibleSemanticEntityTypeNames { get; }
    }
}
