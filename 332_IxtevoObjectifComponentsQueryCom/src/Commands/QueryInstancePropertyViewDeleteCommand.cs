/*
 * Removes a query property from whichever parent holds it, the query instance dialog or a detail
 * query instance. If sorting is switched on, the toggle-sorting command runs first.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Represents the command that lets the user delete a QueryInstanceProperty.
    /// </summary>
    [CommandPosition(1000), CommandRequiredAccessRight(AccessKind.Delete)]
    public class QueryInstancePropertyViewDeleteCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        #region Public Methods

        /// <summary>
        /// Executes the DeleteQueryInstanceProperty command.
        /// </summary>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            // The toggle-sorting command runs once, and only while SortingEnabled is true, before
            // the property leaves its parent.
            if (contextViewModel.SortingEnabled)
                new QueryInstancePropertyViewToggleSortingCommand().Execute(contextViewModel, contextView);

            if (contextViewModel.ParentViewModel is QueryInstanceDialogModel)
            {
                (contextViewModel.ParentViewModel as QueryInstanceDialogModel).RemoveItemFromQueryProperties(contextViewModel);
                // Each branch returns right after removing the property, so reaching the final
                // throw means the parent was of neither supported type.
                return;
            }
            if (contextViewModel.ParentViewModel is DetailQueryInstanceViewModel)
            {
                (contextViewModel.ParentViewModel as DetailQueryInstanceViewModel).RemoveItemFromQueryProperties(contextViewModel);
                return;
            }
            throw new Exception("Delete Property failed.");
        }
        #endregion Public Methods
    }
}
