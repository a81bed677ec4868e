/*
 * Saves the grid's pending new row through the QueryGridService SaveEntityToCreate operation.
 * Execute defers to the ExecuteCmd base. GetInputViewModels supplies the grid view model followed
 * by its EntityToCreateRow as the operation's inputs.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to save the entity to create in a query grid
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(1200)]
    public class QueryGridViewSaveEntityToCreateCommand : ExecuteCmd<QueryGridViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";

        protected override string OperationId => "SaveEntityToCreate";

        protected override List<ViewModel> GetViewModelsToRefresh(QueryGridViewModel contextViewModel)
        {
            List<ViewModel> refreshList = new List<ViewModel>();
            refreshList.Add(contextViewModel);
            return new List<ViewModel>();
        }

        public override void Execute(QueryGridViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The order is the grid first, then the row. A null EntityToCreateRow is still yielded as
        /// the second item, so the inputs always contain two entries.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ViewModel> GetInputViewModels(QueryGridViewModel contextViewModel)
        {
            yield return contextViewModel;
            yield return contextViewModel.EntityToCreateRow;
        }
    }
}
