/*
 * Moves a query property one step earlier in the sort sequence by swapping its SortIndex with the
 * sibling that holds the index just before it.
 */
#region Using

using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstancePropertyViewRaiseSortPriorityCommand
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstancePropertyViewRaiseSortPriorityCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        /// <summary>
        /// Raises the sort priority of the property.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            List<QueryInstancePropertyViewModel> properties = null;

            // Siblings are read from the parent's SubElements, but only for these two parent
            // types. Any other parent leaves properties null and the command does nothing.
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

            ////raise sort priority
            if (contextViewModel.SortIndex < 1)
            {
                // Index 0 is already the highest priority. A null SortIndex does not stop here,
                // because null < 1 is false, but the arithmetic below then yields null again, so
                // nothing changes.
                return;
            }

            // Example: with indices 0, 1 and 2 and the context property at 2, the sibling at 1
            // becomes 2 and the context property becomes 1.
            QueryInstancePropertyViewModel property = properties.FirstOrDefault(i => i.SortIndex == (contextViewModel.SortIndex - 1));

            // If no sibling holds the previous index, for instance because of a gap in the
            // sequence, both indices stay as they are.
            if (property != null)
            {
                property.SortIndex = property.SortIndex + 1;
                contextViewModel.SortIndex = contextViewModel.SortIndex - 1;
            }
        }
    }
}
