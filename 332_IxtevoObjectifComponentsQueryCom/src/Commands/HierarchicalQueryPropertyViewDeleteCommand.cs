/*
 * Deletes a query property from its configuration and notifies the owning dialog model; the
 * command is available only while that dialog model exists and is not read-only.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for deleting the selected column.
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewDeleteCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            // Sorting is switched off first, while the property still belongs to its parent's
            // QueryProperties, because the toggle command reads that list to shift the following
            // properties' sort indexes down by one.
            if (contextViewModel.SortingEnabled)
            {
                new HierarchicalQueryPropertyViewToggleSortingCommand().Execute(contextViewModel, contextView);
            }

            HierarchicalQueryConfigurationViewModel? queryConfiguration = contextViewModel.ParentViewModel as HierarchicalQueryConfigurationViewModel;
            if (queryConfiguration != null)
            {
                queryConfiguration.RemoveItemFromQueryProperties(contextViewModel);
            }

            // The dialog model is notified even when the parent is not a configuration and nothing
            // was removed.
            if (contextViewModel.DialogModel != null)
            {
                contextViewModel.DialogModel.OnQueryConfigurationUpdated();
            }
        }
    }
}
