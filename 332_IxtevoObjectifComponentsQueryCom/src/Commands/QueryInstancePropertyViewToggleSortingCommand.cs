/*
 * Adds a query property to the sort sequence or removes it from it, keeping the remaining sibling
 * indices contiguous. The siblings are found through the parent view model, as in the
 * raise-priority command.
 */
#region Using

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstancePropertyViewToggleSortingCommand
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstancePropertyViewToggleSortingCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        /// <summary>
        /// Toggles whether the property takes part in the sorting.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            List<QueryInstancePropertyViewModel> properties = null;

            // Only these two parent types supply siblings. For any other parent, properties stays
            // null and nothing changes.
            if (contextViewModel.ParentViewModel is QueryInstanceDialogModel)
            {
                properties = ((QueryInstanceDialogModel)contextViewModel.ParentViewModel).SubElements.OfType<QueryInstancePropertyViewModel>().ToList();
            }
            else if (contextViewModel.ParentViewModel is DetailQueryInstanceViewModel)
            {
                properties = ((DetailQueryInstanceViewModel)contextViewModel.ParentViewModel).SubElements.OfType<QueryInstancePropertyViewModel>().ToList();
            }

            if (properties == null)
            {
                return;
            }

            ////toggle enabled
            if (!contextViewModel.SortIndex.HasValue)
            {
                // Max over nullable values skips nulls and returns null when no sibling is sorted,
                // which gives the first index 0. With siblings at 0 and 1, the property gets 2.
                long? maxSortPriority = properties.Max(i => i.SortIndex);
                contextViewModel.SortIndex = maxSortPriority.HasValue ? maxSortPriority + 1 : 0;
                // A property newly added to the sorting always starts ascending.
                contextViewModel.SortOrder = SortOrderKind.ASCENDING;
            }
            else
            {
                // Removing closes the gap: taking out index 1 from 0, 1, 2 moves 2 down to 1. The
                // filter compares against the property's old index, so that index must still be
                // set while this loop runs.
                foreach (QueryInstancePropertyViewModel prop in properties.Where(i => i.SortIndex > contextViewModel.SortIndex))
                {
                    prop.SortIndex = prop.SortIndex - 1;
                }

                // The index is cleared only after the loop for that reason. The order is reset to
                // ASCENDING so that re-enabling sorting later starts from a known direction.
                contextViewModel.SortIndex = null;
                contextViewModel.SortOrder = SortOrderKind.ASCENDING;
            }
        }
    }
}
