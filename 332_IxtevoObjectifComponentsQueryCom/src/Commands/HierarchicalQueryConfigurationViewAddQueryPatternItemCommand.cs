using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to create a QueryPatternItem for a HierarchicalQuery
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(2700)]
    public class HierarchicalQueryConfigurationViewAddQueryPatternItemCommand : ViewModelCommand<HierarchicalQueryConfigurationViewModel>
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
            QueryPatternItemViewModel newQueryPatternItem = new QueryPatternItemViewModel();
            newQueryPatternItem.InitNew(null, contextViewModel);
            // The dialog starts with an empty set of available patterns.
            newQueryPatternItem.AvailbleQueryPatterns = new SimpleElementsViewModel();            

            // The item is positioned and added only if the dialog is confirmed; on cancel it is
            // discarded.
            if (ViewModelService.ViewService.ShowDialog(newQueryPatternItem, contextView, newQueryPatternItem))
            {
                //if pattern items has no item
                if (!contextViewModel.PatternItems.Any())
                {
                    // Positions are zero-based: the first item gets 0.
                    newQueryPatternItem.Position = 0;
                }
                else
                {   //find the position of last pattern item and +1
                    // The new item goes one past the current maximum, not the count. For positions
                    // 0, 2 it gets 3, so gaps remain.
                    newQueryPatternItem.Position = contextViewModel.PatternItems.Max(vm => vm.Position) + 1;
                }

                // The stereotype is fixed after the dialog so that user input cannot change it.
                newQueryPatternItem.StereoTypeHierarchy = "QueryPatternItem";

                contextViewModel.AddItemToPatternItems(newQueryPatternItem);
            }
        }
    }
}
