/*
 * Adds a query property to the sort order or takes it out, giving a new entry the next free index
 * and closing the gap a removed one leaves.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for setting or removing the sorting for the selected column.
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewToggleSortingCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            var queryProperties = (contextViewModel.ParentViewModel as HierarchicalQueryConfigurationViewModel)?.QueryProperties.ToList<HierarchicalQueryPropertyViewModel>();

            if (queryProperties == null)
                return;

            if (!contextViewModel.SortIndex.HasValue)
            {
                // Max over nullable indexes ignores unsorted properties and is null when none is
                // sorted, so the first sorted property gets 0. With indexes 0, 1 and 2 taken, the
                // new one gets 3.
                long? maximumSortIndex = queryProperties.Max(i => i.SortIndex);
                contextViewModel.SortIndex = maximumSortIndex != null ? maximumSortIndex + 1 : 0;
                contextViewModel.SortOrder = EntityEnums.SortOrderKind.ASCENDING;
            }
            else
            {
                // Every property sorted after this one moves up by one: removing index 1 from 0,
                // 1, 2 turns the 2 into 1.
                foreach (var i in queryProperties.Where(i => i.SortIndex > contextViewModel.SortIndex))
                {
                    i.SortIndex -= 1;
                }
                contextViewModel.SortIndex = null;
                // Sort order is reset to ascending on both paths, so a property that is sorted
                // again starts ascending.
                contextViewModel.SortOrder = EntityEnums.SortOrderKind.ASCENDING;
            }
        }
    }
}
