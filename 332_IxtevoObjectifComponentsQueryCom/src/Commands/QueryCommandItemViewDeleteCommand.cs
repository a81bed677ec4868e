/*
 * Deletes a query command item by asking its parent to remove it. The parent may be a query
 * instance dialog or a hierarchical query configuration. The command needs delete rights.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class QueryCommandItemViewDeleteCommand : ViewModelCommand<QueryCommandItemViewModel>
    {
        public override void Execute(QueryCommandItemViewModel contextViewModel, object contextView)
        {
            if (contextViewModel != null)
            {
                // The two parent type checks run independently. A null item, or a parent of any
                // other type, removes nothing.
                if (contextViewModel.ParentViewModel is QueryInstanceDialogModel instanceDialogModel)
                {
                    instanceDialogModel.RemoveItemFromCommandItems(contextViewModel);
                }

                if (contextViewModel.ParentViewModel is HierarchicalQueryConfigurationViewModel hierarchicalViewModel)
                {
                    hierarchicalViewModel.RemoveItemFromCommandItems(contextViewModel);
                }
            }
        }
    }
}
