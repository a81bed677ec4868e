/*
 * Opens the dialog's query-type property selection view as its own dialog and, on confirmation,
 * merges the chosen properties back into the dialog's query properties.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Represents the command that lets the user open the dialog lets the user select the
    /// <see cref="QueryInstanceProperty"/>s.
    /// </summary>
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstanceDialogSelectQueryPropertiesCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        #region Public Methods

        /// <summary>
        /// Executes the OpenSelectSystemQueryPropertiesDialog command.
        /// </summary>
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            var queryTypePropertiesSelectionList = contextViewModel.QueryTypePropertySelectionView;
            // No selection view exists until a query type is assigned, and the assign-query-type
            // command sets it back to null when the type is cleared, so the command does nothing
            // then.
            if (queryTypePropertiesSelectionList == null)
                return;

            // Marks the properties already in the query as selected, so the dialog opens showing
            // the current state.
            QueryPropertySelector.PreselectProperties(queryTypePropertiesSelectionList, contextViewModel.QueryProperties);

            if (ViewModelService.ViewService.ShowDialog(queryTypePropertiesSelectionList, contextView))
            {
                // Merging happens only when ShowDialog returns true, so cancelling keeps
                // QueryProperties unchanged.
                QueryPropertyMerger.MergeSelectedPropertiesToQueryProperties(contextViewModel, queryTypePropertiesSelectionList);
            }
        }
        #endregion Public Methods
    }
}
