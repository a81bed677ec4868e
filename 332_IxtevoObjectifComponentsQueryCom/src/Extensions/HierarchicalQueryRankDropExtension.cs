/*
 * Reorders rows of a hierarchical query grid by drag and drop and writes one new rank value into
 * the dragged rows. CanHandleDrop accepts only above or below drops in which every dragged item is
 * a hierarchical query row. DropAbove and DropBelow both hand the drop side to SetRank and then
 * empty the remaining drag list, which marks the drop as consumed. SetRank finds the grid's rank
 * column and collects the target's sibling rows without the dragged ones. It lets the target
 * compute a rank from those siblings, writes that rank into each dragged row and then pulses the
 * grid's sort flag. GetRelativeRank supplies each sibling's rank to that computation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class HierarchicalQueryRankDropExtension : ViewModelDropExtension<HierarchicalQueryRowViewModel>
    {
        // Drop erfolgt "on"? → nicht erlauben
        public override bool CanHandleDrop(HierarchicalQueryRowViewModel targetViewModel, System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // A drop "on" a row is refused, and a single non-row item in the drag list refuses the
            // whole drop; an empty drag list passes the All check.
            return (dragDropPosition == DragDropLocation.Above || dragDropPosition == DragDropLocation.Below) // kein "drop on"
                   && remainingDragViewModels.All(r => r is HierarchicalQueryRowViewModel); // alle dragViewModels vom typ HierarchicalQueryRowViewModel
        }

        public override void DropAbove(HierarchicalQueryRowViewModel targetViewModel, ref System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            this.SetRank(targetViewModel, remainingDragViewModels, false);
            // The list is cleared even when SetRank returned early, so the drop counts as handled
            // without any rank change.
            remainingDragViewModels.Clear();
        }

        public override void DropBelow(HierarchicalQueryRowViewModel targetViewModel, ref System.Collections.Generic.List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            this.SetRank(targetViewModel, remainingDragViewModels, true);
            remainingDragViewModels.Clear();
        }

        private void SetRank(HierarchicalQueryRowViewModel targetViewModel, System.Collections.Generic.List<ViewModel> remainingDragViewModels, bool isDropBelow)
        {
            var gridViewModel = targetViewModel.GridViewModel;
            if (gridViewModel == null)
            {
                return;
            }

            // Only the first column of rank kind is used; if the grid has none, the drop changes
            // nothing.
            var rankColumn = gridViewModel.Columns.FirstOrDefault(c => c.PropertyTypeKind == CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind.Rank);
            if (rankColumn == null)
            {
                return;
            }

            // The reference order is built from the rows under the target's parent, limited to
            // rankable entities and without the dragged rows. If nothing is left, no rank is
            // computed.
            var viewModels = targetViewModel.ParentViewModel.GetAllChildren(false).OfType<HierarchicalQueryRowViewModel>().Where(row => RankingUtil.IsRankingableEntity(row.EntityId)).Except(remainingDragViewModels).ToList();
            if (!viewModels.Any())
            {
                return;
            }

            var rankingGridViewModels = new System.Collections.Generic.List<ViewModel>();
            rankingGridViewModels.Add(gridViewModel);
            // An explicit sort field makes the grid's own direction decide. Otherwise the rank
            // column's default sort order decides, e.g. no sort field and ASCENDING gives true.
            var isSortAscending = !string.IsNullOrEmpty(gridViewModel.SortFieldName) ? gridViewModel.IsSortAscending : rankColumn.SortOrder == EntityComponent.EntityEnums.SortOrderKind.ASCENDING;
            // One rank is computed for all dragged rows together, from the siblings' ranks read
            // through GetRelativeRank, the drop side and the sort direction.
            var rank = targetViewModel.SetRelativeRankByDrop(
                viewModels,
                remainingDragViewModels,
                vm => GetRelativeRank(vm, rankColumn.Key),
                remainingDragViewModels,
                isDropBelow,
                isSortAscending);

            foreach (HierarchicalQueryRowViewModel rowViewModel in remainingDragViewModels.OfType<HierarchicalQueryRowViewModel>())
            {
                // Rows without a rank cell are skipped, and a failing assignment is swallowed so
                // that one row cannot stop the remaining rows.
                if (rowViewModel.CellValue(rankColumn.Key) != null)
                {
                    try
                    {
                        rowViewModel[rankColumn.Key] = rank;
                    }
                    catch (Exception)
                    {
                        //Ignore Exception
                    }
                }
            }

            // Sortierungsaktualisierung triggern
            gridViewModel.UpdateSort = true;
            // The flag ends as false after every drop, so the next drop can set it to true again.
            gridViewModel.UpdateSort = false;
        }

        private long GetRelativeRank(ViewModel viewModel, string valueKey)
        {
            if (!(viewModel is HierarchicalQueryRowViewModel hierarchicalQueryRowViewModel) || hierarchicalQueryRowViewModel.CellValues == null)
            {
                return 0;
            }

            var cellValueViewModel = hierarchicalQueryRowViewModel.CellValue(valueKey);
            if (cellValueViewModel != null)
            {
                try
                {
                    // The cast unboxes, so only a boxed long passes; a boxed int or a null value
                    // throws, and the row then counts as rank 0.
                    return (long)cellValueViewModel.CellValue;
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            return 0;
        }

    }

}
