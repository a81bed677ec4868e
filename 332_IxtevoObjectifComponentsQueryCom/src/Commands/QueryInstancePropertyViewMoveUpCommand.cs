/*
 * Moves a query property one row up by swapping its Position with the largest smaller Position
 * among its siblings. For example, with positions 1, 2 and 4, moving the item at 4 gives the item
 * at 2 the value 4 and gives the moved item 2. Position 0, the first item and unknown parent types
 * leave everything unchanged.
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
    /// in the <see cref="QueryInstance"/> up by one row.
    /// </summary>
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstancePropertyViewMoveUpCommand : ViewModelCommand<QueryInstancePropertyViewModel>
    {
        #region Public Methods

        /// <summary>
        /// Executes the MoveQueryPropertyUp command.
        /// </summary>
        public override void Execute(QueryInstancePropertyViewModel contextViewModel, object contextView)
        {
            // Position 0 is treated as the top row, so the command returns before looking at any
            // siblings.
            if (contextViewModel.Position == 0)
                return;

            IEnumerable<QueryInstancePropertyViewModel> queryInstancePropertyViewModels;
            if (contextViewModel.ParentViewModel is QueryInstanceDialogModel)
                queryInstancePropertyViewModels = (contextViewModel.ParentViewModel as QueryInstanceDialogModel).QueryProperties;
            else if (contextViewModel.ParentViewModel is DetailQueryInstanceViewModel)
                queryInstancePropertyViewModels = (contextViewModel.ParentViewModel as DetailQueryInstanceViewModel).QueryProperties;
            else
                return;
            long currentPosition = contextViewModel.Position;
            // The lazy filter reads contextViewModel.Position when Count and Max enumerate it,
            // which happens before the Position is changed below.
            var propertiesConfig = queryInstancePropertyViewModels.Where(p => p.Position < contextViewModel.Position);
            if (propertiesConfig.Count() == 0)
                return;

            long previousPosition = propertiesConfig.Max(p => p.Position);
            // All siblings sharing the previous position take the current one, then the moved item
            // takes the previous position.
            foreach (var prevItem in queryInstancePropertyViewModels.Where(p => p.Position == previousPosition))
            {
                prevItem.Position = currentPosition;
            }
            contextViewModel.Position = previousPosition;
        }
        #endregion Public Methods
    }
}
