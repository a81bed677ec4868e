/*
 * Computes a rank for items dropped next to a target in a ranked list and stores it through a
 * server-side operation. SetRelativeRankByDrop calls CalculateRelativeRank, then passes the result
 * with the dropped items' entity ids to ViewModelService.ExecuteOperation. Ranks move in steps of
 * five and are kept within 0 to 32000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
	public static class RankCalculationExtension
	{
		#region fields

		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

		private const string OperationId = "SetRank";

		#endregion

		public static long SetRelativeRankByDrop(this ViewModel targetViewModel, List<ViewModel> modelsWithRank, List<ViewModel> dropViewModels,
		                                         Func<ViewModel, long> getRelativeRankFunc, IList<ViewModel> viewModelsToUpdate, bool isDropBelow, bool isRankSortAscending)
		{
			var rankToSet = CalculateRelativeRank(targetViewModel, modelsWithRank, getRelativeRankFunc, isDropBelow, isRankSortAscending);

			// All dropped items receive the same RankToSet.
			var rankUpdateInfo = new RankUpdateInfoModel { RankToSet = rankToSet, EntitiesToUpdate = dropViewModels.Select(i => i.EntityId).ToList() };
			rankUpdateInfo.InitNew();
			ViewModelService.ExecuteOperation(ModelServiceId, OperationId, targetViewModel, rankUpdateInfo, new List<Filter>(), viewModelsToUpdate);

			return rankToSet;
		}

		public static long CalculateRelativeRank(ViewModel targetViewModel, IList<ViewModel> backlogViewModels, Func<ViewModel, long> getRelativeRankFunc, bool isDropBelow, bool isSortAscending)
		{
			// True when exactly one of isDropBelow and isSortAscending holds; the new rank then
			// lies below the target's rank.
			var downSorted = !isSortAscending && isDropBelow || !isDropBelow && isSortAscending;
			var rankValues = backlogViewModels.Select(getRelativeRankFunc).Distinct().OrderBy(i => i).ToList();
			var countOfRanks = rankValues.Count();

			// A single distinct rank among the items means there is no ordering yet, so the rank
			// is taken from fixed values.
			var ranksAreOverlapping = countOfRanks == 1;
			var rankOfTarget = getRelativeRankFunc(targetViewModel);
			var tempRemainder = 0L;
			long rankToSet;

			if (ranksAreOverlapping)
			{
				if (rankOfTarget == 0L)
				{
					rankToSet = downSorted ? 0L : 50L;
				}
				else
				{
					// Rounds down to a multiple of five: target 12 gives bucket 10, so 10 when
					// down-sorted and 15 otherwise; target 10 gives 5 or 15.
					var rankOfBucket = Math.DivRem(rankOfTarget, 5L, out tempRemainder) * 5L;
					rankToSet = downSorted
						            ? Math.Max(rankOfBucket == rankOfTarget
							                       ? rankOfBucket - 5L
							                       : rankOfBucket, 0L)
						            : Math.Min(rankOfBucket + 5L, 32000L);
				}
			}
			else
			{
				var rankOfBucket = Math.DivRem(rankOfTarget, 5L, out tempRemainder) * 5L;
				if (downSorted)
				{
					rankToSet = rankOfBucket == rankOfTarget ? rankOfBucket - 5L : rankOfBucket;
				}
				else
				{
					rankToSet = rankOfBucket + 5L;
				}

				// Ensure, that the next item is below or the previous item above
				var previousRank = -1L;
				var foundPreviousItem = false;
				if (downSorted)
				{
					if (rankValues.Any(i => i < rankOfTarget))
					{
						previousRank = rankValues.Last(i => i < rankOfTarget);
						foundPreviousItem = true;
					}
				}
				else
				{
					if (rankValues.Any(i => i > rankOfTarget))
					{
						previousRank = rankValues.First(i => i > rankOfTarget);
						foundPreviousItem = true;
					}
				}

				if (downSorted)
				{
					rankToSet = foundPreviousItem && rankToSet <= previousRank
						            ? rankOfTarget - 1L
						            : rankToSet;

					rankToSet = Math.Max(rankToSet, 0L);
				}
				else
				{
					rankToSet = foundPreviousItem && rankToSet >= previousRank
						            ? rankOfTarget + 1L
						            : rankToSet;

					rankToSet = Math.Min(rankToSet, 32000L);
				}
			}

			return rankToSet;
		}
	}
}
