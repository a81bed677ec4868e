/*
 * Deletes a query pattern item by asking its parent to remove it. The parent may be a query
 * instance dialog or a hierarchical query configuration. The command needs no access right of its
 * own.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryPatternItemViewDeleteCommand : ViewModelCommand<QueryPatternItemViewModel>
    {
        public override void Execute(QueryPatternItemViewModel contextViewModel, object contextView)
        {
            if (contextViewModel != null)
            {
                // Each parent type is checked on its own. A null item, or a parent of any other
                // type, removes nothing.
                if (contextViewModel.ParentViewModel is QueryInstanceDialogModel instanceDialogModel)
                {
                    instanceDialogModel.RemoveItemFromPatternItems(contextViewModel);
                }
                if (contextViewModel.ParentViewModel is HierarchicalQueryConfigurationViewModel hierarchicalViewModel)
                {
                    hierarchicalViewModel.RemoveItemFromPatternItems(contextViewModel);
                }
            }
        }
    }
}
