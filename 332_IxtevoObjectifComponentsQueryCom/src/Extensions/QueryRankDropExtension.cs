/*
 * Reorders rows of a flat query grid by drag and drop and writes one new rank value into the
 * dragged rows. CanHandleDrop admits only above or below drops of query rows. DropAbove and
 * DropBelow pass the drop side to SetRank and then clear the remaining drag list. SetRank takes
 * the rank column, ranks against the target's siblings minus the dragged rows, stores the computed
 * rank in each dragged row that has a rank value and then pulses the grid's sort flag.
 * GetRelativeRank reads a sibling's rank from its value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    public class QueryRankDropExtension : ViewModelDropExtension<RowViewModel>
    {
        public override bool CanHandleDrop(RowViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // A single item that is not a RowViewModel rejects the whole drop; an empty list
            // passes.
            return (dragDropPosition == DragDropLocation.Above || dragDropPosition == DragDropLocation.Below) // kein "drop on"
                   && remainingDragViewModels.All(r => r is RowViewModel); // alle dragViewModels vom typ RowViewModel
        }

        public override void DropAbove(RowViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            SetRank(targetViewModel, remainingDragViewModels, false);
            // The list is cleared even if SetRank returned early, so no later extension handles
            // the same drop.
            remainingDragViewModels.Clear();
        }

        public override void DropBelow(RowViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            SetRank(targetViewModel, remainingDragViewModels, true);
            remainingDragViewModels.Clear();
        }

        private void SetRank(RowViewModel targetViewModel, List<ViewModel> remainingDragViewModels, bool isDropBelow)
        {
            var gridViewModel = targetViewModel.QueryGridViewModel;
            if (gridViewModel == null)
            {
                return;
            }

            var rankColumn = gridViewModel.Columns.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Rank);
            if (rankColumn == null)
            {
                return;
            }

            // Unlike the hierarchical variant, the siblings are not filtered by entity type: every
            // row under the target's parent except the dragged ones counts.
            var viewModels = targetViewModel.ParentViewModel.GetAllChildren(false).OfType<RowViewModel>().Except(remainingDragViewModels).ToList();
            if (!viewModels.Any())
            {
                return;
            }

            var rankingGridViewModels = new List<ViewModel>();
            rankingGridViewModels.Add(gridViewModel);
            // With a sort field the grid's direction is used; without one the rank column's
            // default order decides, e.g. DESCENDING gives false.
            bool isSortAscending = !string.IsNullOrEmpty(gridViewModel.SortFieldName) ? gridViewModel.IsSortAscending : rankColumn.SortOrder == SortOrderKind.ASCENDING;
            var relativeRankKey = rankColumn.Key;

            // The target computes one shared rank from the siblings' ranks, the drop side and the
            // sort direction.
            long newRank = targetViewModel.SetRelativeRankByDrop(
                viewModels,
                remainingDragViewModels,
                vm => GetRelativeRank(vm, relativeRankKey),
                remainingDragViewModels,
                isDropBelow,
                isSortAscending);

            foreach (RowViewModel rowViewModel in remainingDragViewModels.OfType<RowViewModel>())
            {
                // Only rows that already hold a value under the rank key receive the new rank, and
                // an exception while setting it is ignored.
                if (rowViewModel.Values.ContainsKey(relativeRankKey))
                {
                    try
                    {
                        rowViewModel[relativeRankKey] = newRank;
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }

            // Sortierungsaktualisierung triggern
            gridViewModel.UpdateSort = true;
            // After each drop the flag is back at false, ready to be raised again.
            gridViewModel.UpdateSort = false;
        }

        private long GetRelativeRank(ViewModel viewModel, string valueKey)
        {
            var rowViewModel = viewModel as RowViewModel;
            if (rowViewModel == null || rowViewModel.Values == null)
            {
                return 0;
            }

            // A missing key yields 0. The cast unboxes, so a value that is not a boxed long, or a
            // null value, throws and also yields 0.
            if (rowViewModel.Values.TryGetValue(valueKey, out object value))
            {
                try
                {
                    return (long)value;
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
