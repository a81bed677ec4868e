/*
 * Handles the actual drop of requirement and use-case backlog rows above or below another row,
 * when the backlog package is sorted first by RelativeRank. CanHandleDrop accepts only the Above
 * and Below positions. It also requires a rankable target, a rank sort, and dragged rows that are
 * rankable and whose parent has the same EntityId as the target's parent. DropAbove and DropBelow
 * both go through SetRank. SetRank collects the target's siblings without the dragged rows and
 * finds the backlog packages that show the moved items or their references. It then hands the
 * ranking to RankCalculationExtension.SetRelativeRankByDrop and resets those packages'
 * SubElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementBacklogRankDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string SetRankAboveOperationName = "SetRankAbove";

        private const string SetRankBelowOperationName = "SetRankBelow";

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        public override bool CanHandleDrop(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition,
            DragDropType dropType)
        {
            // Above and Below share one path; any other location, such as a drop onto a row, falls
            // through to false.
            switch (dragDropPosition)
            {
                case DragDropLocation.Above:
                case DragDropLocation.Below:
                    if (!IsRankingable(targetViewModel))
                    {
                        return false;
                    }

                    bool isRankSort;
                    bool isRankSortAscending;
                    // Only the isRankSort flag matters for accepting the drop; the ascending flag
                    // is read but not used here.
                    GetPrimarySortColumn(targetViewModel, out isRankSort, out isRankSortAscending);

                    if (!isRankSort)
                    {
                        return false;
                    }

                    // An empty dragged list makes All return true, so the drop is accepted with
                    // nothing to move.
                    return remainingDragViewModels.All(
                        rowModel => IsRankingable(rowModel)
                                    && rowModel.ParentViewModel.EntityId == targetViewModel.ParentViewModel.EntityId);
            }

            return false;
        }

        public override void DropAbove(
            ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            // The ref list is cleared here as well because SetRank returns early without clearing
            // it when the sort is not by rank or no other siblings remain.
            SetRank(targetViewModel, remainingDragViewModels, false);
            remainingDragViewModels.Clear();
        }

        public override void DropBelow(
            ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            SetRank(targetViewModel, remainingDragViewModels, true);
            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Shared by both drop directions; isDropBelow is the only difference between DropAbove and
        /// DropBelow.
        /// </summary>
        private void SetRank(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            bool isDropBelow)
        {
            bool isRankSort;
            bool isRankSortAscending;
            // The sort is checked again here; if the primary sort is not RelativeRank, no rank
            // changes and no reset happen.
            GetPrimarySortColumn(targetViewModel, out isRankSort, out isRankSortAscending);

            if (!isRankSort)
            {
                return;
            }

            // Siblings of the target that are not being dragged are the fixed rows the new ranks
            // are placed between; Except removes the dragged rows by the default equality of
            // ViewModel.
            var allChildrenExceptRemainingDragViewModels = targetViewModel.ParentViewModel.GetAllChildren(false).Except(remainingDragViewModels).ToList();

            // When every sibling is being dragged there is nothing to rank against, so ranks stay
            // as they are.
            if (!allChildrenExceptRemainingDragViewModels.Any())
            {
                return;
            }

            // Computed before ranking because the same package list is passed to
            // SetRelativeRankByDrop and then reused for the reset below.
            var backlogsToUpdate = GetBacklogsToUpdate(targetViewModel, remainingDragViewModels);

            // rank model
            RankCalculationExtension.SetRelativeRankByDrop(
                targetViewModel,
                allChildrenExceptRemainingDragViewModels,
                remainingDragViewModels,
                GetRelativeRank,
                backlogsToUpdate.ToList<ViewModel>(),
                isDropBelow,
                isRankSortAscending);

            // Each affected package signals a reset of its SubElements collection after the ranks
            // have changed.
            foreach (var backlog in backlogsToUpdate)
            {
                backlog.SubElements.EmitReset();
            }

            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Reads only the first entry of the parent package's SortExpressions. The key must equal
        /// RelativeRank exactly, and the direction counts as ascending when its value starts with
        /// asc in any case, so ASC or ascending both give true. A parent that is not a
        /// RequirementsBacklogPackageViewModel, or that has no sort expressions, yields false for
        /// both flags.
        /// </summary>
        private void GetPrimarySortColumn(ViewModel rowModel, out bool isRankSort, out bool isRankSortAscending)
        {
            isRankSort = false;
            isRankSortAscending = false;

            var package = rowModel.ParentViewModel as RequirementsBacklogPackageViewModel;

            if (package == null)
            {
                return;
            }

            if (package.SortExpressions == null || !package.SortExpressions.Any())
            {
                return;
            }

            var firstSortExpression = package.SortExpressions.FirstOrDefault();

            isRankSort = firstSortExpression.Key == "RelativeRank";
            isRankSortAscending = firstSortExpression.Value.StartsWith("asc", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The four backlog row types that carry a RelativeRank; GetRelativeRank and
        /// GetOriginalOrReferences test the same four types.
        /// </summary>
        private bool IsRankingable(ViewModel viewModel)
        {
            return viewModel is RequirementsBacklogRequirementViewModel ||
                   viewModel is RequirementsBacklogRequirementReferenceViewModel ||
                   viewModel is RequirementsBacklogUseCaseViewModel ||
                   viewModel is RequirementsBacklogUseCaseReferenceViewModel;
        }

        /// <summary>
        /// Passed to SetRelativeRankByDrop as the rank reader; any view model outside the four
        /// types reads as rank 0.
        /// </summary>
        private long GetRelativeRank(ViewModel viewModel)
        {
            var requirement = viewModel as RequirementsBacklogRequirementViewModel;
            if (requirement != null)
            {
                return requirement.RelativeRank;
            }

            var requirementReference = viewModel as RequirementsBacklogRequirementReferenceViewModel;
            if (requirementReference != null)
            {
                return requirementReference.RelativeRank;
            }

            var useCase = viewModel as RequirementsBacklogUseCaseViewModel;
            if (useCase != null)
            {
                return useCase.RelativeRank;
            }

            var useCaseReference = viewModel as RequirementsBacklogUseCaseReferenceViewModel;
            if (useCaseReference != null)
            {
                return useCaseReference.RelativeRank;
            }

            return 0;
        }

        /// <summary>
        /// Finds the backlog packages under the current package's parent that hold an instance
        /// related to a dragged row. For example, if a dragged requirement lists instance ids 7 and
        /// 12, and 12 sits in package B while the target is in package A, the result is B followed
        /// by A. The target's own package is always added if it is missing. When the target's
        /// parent is not a package, the list is empty and nothing is reset.
        /// </summary>
        private IList<RequirementsBacklogPackageViewModel> GetBacklogsToUpdate(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels)
        {
            var currentBacklogPackage = targetViewModel.ParentViewModel as RequirementsBacklogPackageViewModel;
            if (currentBacklogPackage == null)
            {
                return new List<RequirementsBacklogPackageViewModel>();
            }

            // relatedInstances stays a deferred query, so it is enumerated again for each Contains
            // call in the Where below.
            var relatedInstances = remainingDragViewModels.SelectMany(GetOriginalOrReferences).Distinct();

            // Searches all descendants of the grandparent by InstanceId, maps each match to its
            // parent, and keeps only parents that are backlog packages, once each.
            var parentViewModels = currentBacklogPackage.ParentViewModel.GetAllChildren(true)
                                                                        .Where(vm => relatedInstances.Contains(vm.InstanceId))
                                                                        .Select(vm => vm.ParentViewModel)
                                                                        .OfType<RequirementsBacklogPackageViewModel>()
                                                                        .Distinct()
                                                                        .ToList();

            if (!parentViewModels.Contains(currentBacklogPackage))
            {
                parentViewModels.Add(currentBacklogPackage);
            }

            return parentViewModels;
        }

        /// <summary>
        /// Returns the instance ids the row exposes for its original and its references; any other
        /// type gives an empty list and so adds no package.
        /// </summary>
        private IList<long> GetOriginalOrReferences(ViewModel movedViewModel)
        {
            var requirement = movedViewModel as RequirementsBacklogRequirementViewModel;
            if (requirement != null)
            {
                return requirement.ReferenceOrOriginalInstanceIds;
            }

            var requirementReference = movedViewModel as RequirementsBacklogRequirementReferenceViewModel;
            if (requirementReference != null)
            {
                return requirementReference.ReferenceOrOriginalInstanceIds;
            }

            var useCase = movedViewModel as RequirementsBacklogUseCaseViewModel;
            if (useCase != null)
            {
                return useCase.ReferenceOrOriginalInstanceIds;
            }

            var useCaseReference = movedViewModel as RequirementsBacklogUseCaseReferenceViewModel;
            if (useCaseReference != null)
            {
                return useCaseReference.ReferenceOrOriginalInstanceIds;
            }

            return new List<long>();
        }
    }
}
