/*
 * Switches a query property between ascending and descending sort order while its dialog model is
 * editable.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for switching sort order for the selected property in query configuration.
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewToggleSortOrderCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            // The command is unavailable without a dialog model or when that dialog model is
            // read-only; this check does not look at whether the property is sorted.
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            // Only ASCENDING becomes DESCENDING; DESCENDING or any other value becomes ASCENDING,
            // so repeated runs alternate between the two.
            if (contextViewModel.SortOrder == EntityEnums.SortOrderKind.ASCENDING)
            {
                contextViewModel.SortOrder = EntityEnums.SortOrderKind.DESCENDING;
            }
            else
            {
                contextViewModel.SortOrder = EntityEnums.SortOrderKind.ASCENDING;
            }
        }
    }
}
