/*
 * Allows a hierarchical query row to be dropped above or below another row to change its rank;
 * dropping on a row is never allowed. Both rows must pass IsRankingable and must share the same
 * parent. Moving above or below demands write access on the target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class HierarchicalQueryRankDroppable : ViewModelDroppable<HierarchicalQueryRowViewModel, HierarchicalQueryRowViewModel>
    {
        public override bool IsDroppableAbove(HierarchicalQueryRowViewModel dragViewModel, HierarchicalQueryRowViewModel targetViewModel, DragDropType dropType)
        {
            // Requiring the same parent keeps the reorder inside one sibling list, the same list
            // the rank drop extension computes against.
            return IsRankingable(dragViewModel) && IsRankingable(targetViewModel) && dragViewModel.ParentViewModel == targetViewModel.ParentViewModel;
        }

        public override bool IsDroppableBelow(HierarchicalQueryRowViewModel dragViewModel, HierarchicalQueryRowViewModel targetViewModel, DragDropType dropType)
        {
            return IsRankingable(dragViewModel) && IsRankingable(targetViewModel) && dragViewModel.ParentViewModel == targetViewModel.ParentViewModel;
        }

        public override bool IsDroppableOn(HierarchicalQueryRowViewModel dragViewModel, HierarchicalQueryRowViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// A row is rankable only when its grid has a rank column, the grid is ordered by that
        /// column and the row's entity is a rankable entity.
        /// </summary>
        private bool IsRankingable(HierarchicalQueryRowViewModel viewModel)
        {
            var gridViewModel = viewModel.GridViewModel;
            if (gridViewModel == null)
            {
                return false;
            }

            var column = gridViewModel.Columns.FirstOrDefault(c => c.PropertyTypeKind == CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind.Rank);
            if (column == null)
            {
                return false;
            }

            // An explicit sort field must be the rank column's key. Without one, the rank column
            // must come first in the default sort order (SortIndex 0). Otherwise the visible order
            // would not follow the ranks.
            if (!string.IsNullOrEmpty(gridViewModel.SortFieldName))
            {
                if (column.Key != gridViewModel.SortFieldName)
                {
                    return false;
                }
            }
            else if (column.SortIndex != 0)
            {
                return false;
            }

            return RankingUtil.IsRankingableEntity(viewModel.EntityId);
        }
        /// <summary>
        /// Reordering by rank requires write access on the target row, both above and below.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMoveAbove(ViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return AccessKind.Write;
        }
        public override AccessKind GetRequiredTargetViewModelAccessKindForMoveBelow(ViewModel dragViewModel, RiaFramework.RiaViewModel.ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return AccessKind.Write;
        }
    }
}
