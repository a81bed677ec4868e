/*
 * Moves a query property one row down by swapping its Position with the next larger Position among
 * its siblings. For example, with positions 1, 3, 3 and 5, moving the item at 1 sets both items at
 * 3 to 1 and the moved item to 3. Parents other than the two dialog models, and the item at the
 * largest position, leave everything unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Represents the command that lets the user move a <see cref="QueryInstanceProperty"/>
    /// in the <see cref="QueryInstance"/> down by one row.
    /// </summary>
    [CommandPosition(900), CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstancePropertyViewMoveDownCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        #region Public Methods

        /// <summary>
        /// Executes the MoveQueryPropertyDown command.
        /// </summary>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            // Saved before the moved item's Position is overwritten, because the neighbors take
            // this value.
            long currentPosition = contextViewModel.Position;
            IEnumerable<QueryInstancePropertyViewModel> queryInstancePropertyViewModels;
            if (contextViewModel.ParentViewModel is QueryInstanceDialogModel)
                queryInstancePropertyViewModels = (contextViewModel.ParentViewModel as QueryInstanceDialogModel).QueryProperties;
            else if (contextViewModel.ParentViewModel is DetailQueryInstanceViewModel)
                queryInstancePropertyViewModels = (contextViewModel.ParentViewModel as DetailQueryInstanceViewModel).QueryProperties;
            else
                return;
            // The query is lazy and is enumerated again by Count and Min, both of which run before
            // any Position changes.
            var propertiesConfig = queryInstancePropertyViewModels.Where(p => p.Position > contextViewModel.Position);
            if (propertiesConfig.Count() == 0)
                return;

            long nextPosition = propertiesConfig.Min(p => p.Position);
            // Returns without changes when the smallest larger position is 0.
            if (nextPosition == 0)
                return;
            // Every sibling sharing the next position takes the current one, so duplicate
            // positions move together.
            foreach (var nextItem in queryInstancePropertyViewModels.Where(p => p.Position == nextPosition))
            {
                nextItem.Position = currentPosition;
            }
            contextViewModel.Position = nextPosition;
        }
        #endregion Public Methods
    }
}
