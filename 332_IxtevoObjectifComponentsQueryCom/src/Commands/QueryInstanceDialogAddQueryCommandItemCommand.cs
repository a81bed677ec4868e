/*
 * Adds a new command item to a query instance dialog after the user confirms it in its own dialog,
 * placing it after the existing items.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryInstanceDialogAddQueryCommandItemCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // A null dialog model makes the command do nothing.
            if (contextViewModel == null)
                return;

            var newVm = new QueryCommandItemViewModel();
            newVm.InitNew(ownerEntityId: null, parentViewModel: contextViewModel);
            // The item starts with an empty command dictionary rather than null, since no context
            // element has been chosen yet.
            newVm.AvailableQueryCommands = new System.Collections.Generic.Dictionary<string, ConfigurableCommandInfo>();
            // If the dialog is cancelled, the new item is dropped and the list is left unchanged.
            if (ViewModelService.ViewService.ShowDialog(newVm, contextView, newVm))
            {
                // The new item's position is one past the highest existing position, or 0 when the
                // list is empty. For example, positions 0 and 3 give 4.
                newVm.Position = contextViewModel.CommandItems.Any() ? contextViewModel.CommandItems.Max(vm=>vm.Position) + 1 : 0;
                newVm.StereoTypeHierarchy = "QueryCommandItem";
                contextViewModel.AddCommandItem(newVm);
            }
        }
    }
}
