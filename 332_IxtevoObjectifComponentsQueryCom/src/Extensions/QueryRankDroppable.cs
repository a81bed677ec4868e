/*
 * Allows a query row to be dropped above or below another query row to change its rank; dropping
 * on a row is always refused. Both rows must pass IsRankingable, and each move direction needs
 * write access on the target.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class QueryRankDroppable : ViewModelDroppable<RowViewModel, RowViewModel>
    {
        public override bool IsDroppableAbove(RowViewModel dragViewModel, RowViewModel targetViewModel, DragDropType dropType)
        {
            var dragRankable = IsRankingable(dragViewModel);
            var targetRankable = IsRankingable(targetViewModel);

            // Both rows are checked separately, and either one failing blocks the drop; unlike the
            // hierarchical variant, no common parent is required.
            return dragRankable && targetRankable;
        }

        public override bool IsDroppableBelow(RowViewModel dragViewModel, RowViewModel targetViewModel, DragDropType dropType)
        {
            var dragRankable = IsRankingable(dragViewModel);
            var targetRankable = IsRankingable(targetViewModel);

            return dragRankable && targetRankable;
        }

        public override bool IsDroppableOn(RowViewModel dragViewModel, RowViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// A row is rankable only if its grid has a rank column, the grid is ordered by that column
        /// and the row has a fixed entity type.
        /// </summary>
        private bool IsRankingable(RowViewModel viewModel)
        {
            var gridViewModel = viewModel.QueryGridViewModel;
            if (gridViewModel == null)
            {
                return false;
            }

            var column = gridViewModel.Columns.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Rank);
            if (column == null)
            {
                return false;
            }

            // A named sort field must equal the rank column's key. With no sort field, the rank
            // column must have SortIndex 0, so the visible order follows the ranks.
            if (!string.IsNullOrEmpty(gridViewModel.SortFieldName))
            {
                if (column.Key != gridViewModel.SortFieldName)
                {
                    return false;
                }
            }
            else
            {
                if (column.SortIndex != 0)
                {
                    return false;
                }
            }

            // A null EntityId makes the row unrankable; otherwise only the one entity type id
            // shown here qualifies.
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        }

        /// <summary>
        /// Moving a row above or below another requires write access on the target.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return AccessKind.Write;
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return AccessKind.Write;
        }
    }
}
