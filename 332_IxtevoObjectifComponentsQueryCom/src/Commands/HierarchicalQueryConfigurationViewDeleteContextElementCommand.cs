/*
 * Removes the currently selected context element from a hierarchical query configuration.
 * CanExecute returns false for a null configuration, when an enclosing
 * HierarchicalQueryDialogModel is read-only, when the base check fails, or when no context element
 * is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for removing selected context element from the query configuration.
    /// </summary>
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryConfigurationViewDeleteContextElementCommand : ViewModelCommand<HierarchicalQueryConfigurationViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryConfigurationViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            HierarchicalQueryDialogModel hierarchicalQueryDialogModel = contextViewModel.GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
            if (hierarchicalQueryDialogModel != null && hierarchicalQueryDialogModel.IsReadOnly)
            {
                return false;
            }

            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.SelectedContextElement != null;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryConfigurationViewModel contextViewModel, object contextView)
        {
            // The selection is checked again because Execute can be reached without CanExecute;
            // only the single selected element is removed, and this method does not clear the
            // selection.
            if (contextViewModel.SelectedContextElement != null)
            {
                contextViewModel.RemoveItemFromContextElements(contextViewModel.SelectedContextElement);
            }
        }
    }
}
