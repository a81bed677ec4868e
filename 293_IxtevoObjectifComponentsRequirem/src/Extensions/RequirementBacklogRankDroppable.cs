/*
 * Decides, while dragging, whether one backlog row may be dropped above or below another; drops
 * onto a row are refused for every pair. Both positions need the dragged row and the target row to
 * be among four rankable backlog types. They must also share the same parent object, and that
 * parent package's first sort expression must be RelativeRank.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementBacklogRankDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableBelowOrAbove(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableBelowOrAbove(dragViewModel, targetViewModel);
        }
        
        /// <summary>
        /// Only positional drops are offered in this backlog; onto-drops are refused regardless of
        /// the rows or drop type.
        /// </summary>
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// The drop type plays no part; above and below get the same answer for the same pair of
        /// rows.
        /// </summary>
        private bool IsDroppableBelowOrAbove(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            bool dragIsRankingable = IsRankingable(dragViewModel);
            bool targetIsRankingable = IsRankingable(targetViewModel);

            if (!dragIsRankingable)
            {
                return false;
            }

            if (!targetIsRankingable)
            {
                return false;
            }

            // The parents are compared by object identity, so rows under two distinct package
            // objects are refused even if those packages show the same entity.
            if (!ReferenceEquals(dragViewModel.ParentViewModel, targetViewModel.ParentViewModel))
            {
                // no mixture of different backlogs allowed
                return false;
            }

            bool isRankSort;
            bool isRankSortAscending;
            // Only isRankSort decides the result; the ascending flag is not used by this caller.
            GetPrimarySortColumn(targetViewModel, out isRankSort, out isRankSortAscending);

            return isRankSort;
        }

        /// <summary>
        /// Here the direction counts as ascending only for the exact lowercase value asc, so ASC
        /// reads as descending; the key must equal RelativeRank exactly.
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
            isRankSortAscending = firstSortExpression.Value == "asc";
        }

        /// <summary>
        /// The same four backlog row types serve as both dragged and target rows.
        /// </summary>
        private bool IsRankingable(ViewModel viewModel)
        {
            return viewModel is RequirementsBacklogRequirementViewModel ||
                   viewModel is RequirementsBacklogRequirementReferenceViewModel ||
                   viewModel is RequirementsBacklogUseCaseViewModel ||
                   viewModel is RequirementsBacklogUseCaseReferenceViewModel;
        }
    }
}
