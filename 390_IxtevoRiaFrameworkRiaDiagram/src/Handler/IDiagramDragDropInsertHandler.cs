using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Public interface which must be implemented by all IDiagramDragDropeInsertHandler implementations which will be 
    /// returned by the return value of the getDiagramDragDropHandler method of interface IRiaSemanticService.
    /// </summary>
    public interface IDiagramDragDropInsertHandler
    {
        /// <summary>
        /// Returns a confirmation message for inserting the given nodes and links to the given target view model. 
        /// This message not only verifies the correctnes of the insertino but also updates the given out values.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="nodesAndLinksToInsert"></param>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        bool GetConfirmMessage(ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, out string message, out string title);

        /// <summary>
        /// Inserts the given nodes and links by adding semantic appropriate links if necessary to the given view model as well as persists these updates and returns all
        /// the changed atended view as well as the semanticaly changed view.
        /// </summary>
        /// <param name="targetViewModel">The view model to persist with updates</param>
        /// <param name="nodesAndLinksToInsert">View model of nodes and links to insert</param>
        /// <param name="viewModelsToRefresh">The collection of changed view models which must be refreshed and updated. This collection includes the semantically changed view models as well as view models on which particular operations (like adding edges)  where applied.</param>
        void InsertAndQueryChangedViewModels(ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, IEnumerable<ViewModel> viewModelsToRefresh);
    }
}
