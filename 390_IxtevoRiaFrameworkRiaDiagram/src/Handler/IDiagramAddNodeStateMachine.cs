using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Defines the interface of the state machine which implements all semantic handlers
    /// which are responsible to create GraphNodeViewModel objects.
    /// </summary>
    public interface IDiagramAddNodeStateMachine
    {
        /// <summary>
        /// Initializes this instance.
        /// Same method which must be invoked from IDiagramAddHandler.Init.
        /// </summary>
        /// <param name="diagramViewModel">The diagram to be initialized.</param>
        void Init(DiagramViewModel diagramViewModel);

        /// <summary>
        /// Creates a temp node with the with the given form and inserts it to the diagram.
        /// </summary>
        /// <param name="formId">The id of the form used for creating the temp node.</param>
        /// <returns>The temp node.</returns>
        GraphNodeViewModel GetOrCreateTempNode(string formId);

        /// <summary>
        /// Sets the position of the temporary node.
        /// </summary>
        /// <param name="semanticPoint">Position given as <see cref="SemanticPoint"/></param>
        void SetTempNodePosition(SemanticPoint semanticPoint);

        /// <summary>
        /// Creates a node dialog.
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="areModifierKeyPressed">Indicates whether modifier key is pressed, For example if control is pressed</param>
        /// <returns></returns>
        ViewModel GetOrCreateNodeDialog(string formId, bool areModifierKeyPressed);

        /// <summary>
        /// Saves the time node view models.
        /// </summary>
        /// <returns>Changed view models</returns>
        List<ViewModel> SaveValues();

        /// <summary>
        /// Deletes the temp node from diagram if it exists.
        /// </summary>
        void DeleteTempNodeFromDiagram();

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets the required access kind. If not overwritten. The scope-full-value will be used.
        /// </summary>
        /// <returns></returns>
        AccessKind GetRequiredAccessKind();

        /// <summary>
        /// Checks whether the user has the right to create a semantic element.
        /// </summary>
        /// <returns></returns>
        bool HasRightToCreateSemanticElement();

        /// <summary>
        /// The form used when creating the temp node. It should be one of AvailableForms.
        /// </summary>
        IFormInfo ActiveForm { get; set; }

        /// <summary>
        /// Filled by InitAvailableForms. It is observable, so that views can react to changes in
        /// the list.
        /// </summary>
        ObservableCollection<IFormInfo> AvailableForms { get; set; }

        /// <summary>
        /// Initializes the list of forms provided by this handler.
        /// </summary>
        void InitAvailableForms();
    }
}
