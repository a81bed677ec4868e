using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to create a QueryCommandItem for a HierarchicalQuery
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(2600)]
    public class HierarchicalQueryConfigurationViewAddQueryCommandItemCommand : ViewModelCommand<HierarchicalQueryConfigurationViewModel>
    {
        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(HierarchicalQueryConfigurationViewModel contextViewModel, object contextView)
        {
            // Without a configuration there is nowhere to add the item, so the command does
            // nothing.
            if (contextViewModel == null)
            {
                return;
            }
            QueryCommandItemViewModel newQueryCommandItem = new QueryCommandItemViewModel();
            newQueryCommandItem.InitNew(null, contextViewModel);
            // The dialog starts with an empty set of available commands.
            newQueryCommandItem.AvailableQueryCommands = new System.Collections.Generic.Dictionary<string, Objectif.Components.CoreComponent.CoreViewServices.Commands.ConfigurableCommandInfo>();

            // The item is positioned and added only if the dialog is confirmed; on cancel it is
            // discarded.
            if (ViewModelService.ViewService.ShowDialog(newQueryCommandItem, contextView, newQueryCommandItem))
            {
                //if command items has no item
                if (!contextViewModel.CommandItems.Any())
                {
                    // Positions are zero-based: the first item gets 0.
                    newQueryCommandItem.Position = 0;
                }
                else
                {   //find the position of last command and +1
                    // The new item goes one past the current maximum, not the count. For positions
                    // 0, 1, 5 it gets 6, so gaps are kept and duplicates are avoided.
                    newQueryCommandItem.Position = contextViewModel.CommandItems.Max(vm => vm.Position) + 1;
                }
                // The stereotype is fixed after the dialog so that user input cannot change it.
                newQueryCommandItem.StereoTypeHierarchy = "QueryCommandItem";

                contextViewModel.AddItemToCommandItems(newQueryCommandItem);
            }
        }
    }
}
