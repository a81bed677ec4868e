/*
 * Flips a query property's sort direction between ascending and descending.
 */
#region Using

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstancePropertyViewToggleSortOrderCommand
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstancePropertyViewToggleSortOrderCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        /// <summary>
        /// Toggles the sort order of the property.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            // Only ASCENDING is tested, so every other value, DESCENDING included, becomes
            // ASCENDING. SortIndex is not touched, so the direction can change whether or not the
            // property takes part in sorting.
            if (contextViewModel.SortOrder == SortOrderKind.ASCENDING)
            {
                contextViewModel.SortOrder = SortOrderKind.DESCENDING;
            }
            else
            {
                contextViewModel.SortOrder = SortOrderKind.ASCENDING;
            }
        }
    }
}
