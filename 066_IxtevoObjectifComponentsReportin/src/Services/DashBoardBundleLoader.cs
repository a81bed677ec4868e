/*
 * Runs one dashboard query bundle through a server-side calculation and routes the outcome back to
 * its items. CalculateAndQueryItemsAsBundle fires the items' before-calculation hooks, makes the
 * bundle their parent, then calls the remote operation. A returned bundle gets the dashboard as
 * its items' parent and runs their after-calculation hooks. A thrown exception instead marks the
 * original bundle's children as failed and runs the same reparent-and-notify steps on that bundle.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using System;
	using System.Linq;

	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
	using Ixtevo.RiaFramework.RiaViewModel;

	public class DashBoardBundleLoader
	{
		private readonly DashBoardQueryBundleViewModel _bundleToLoad;

		public DashBoardBundleLoader(DashBoardQueryBundleViewModel bundleToLoad)
		{
			_bundleToLoad = bundleToLoad;
		}

		/// <summary>
		/// Returns null when the operation throws or yields something other than a bundle. If the
		/// operation returns null without throwing, neither branch runs and the items keep the
		/// bundle as their parent.
		/// </summary>
		public ViewModel CalculateAndQueryItemsAsBundle()
		{
			_bundleToLoad.InvokeChildrenBeforeCalculationAction();
			_bundleToLoad.SetBundleAsParentToBundableItems();

			var result = TryExecuteCalculateAndQueryBundleOperation();

			if (result != null)
			{
				HandleSucessFullOperation(result);
			}

			return result;
		}

		private static void HandleSucessFullOperation(DashBoardQueryBundleViewModel result)
		{
			result.SetDashboardAsParentToBundableItems();
			result.InvokeChildrenAfterCalculationAction();
		}

		private DashBoardQueryBundleViewModel TryExecuteCalculateAndQueryBundleOperation()
		{
			DashBoardQueryBundleViewModel result = null;

			try
			{
				result = ExecuteCalculateAndQueryBundleOperation();
			}
			catch (Exception exception)
			{
				MarkBundleAsFailed(exception);
			}

			return result;
		}

		private DashBoardQueryBundleViewModel ExecuteCalculateAndQueryBundleOperation()
		{
			return ViewModelService.ExecuteOperation(
				"Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardBundleService",
				"CalculateAndQueryItemsAsBundle",
				this._bundleToLoad,
				this.GetBundableItemsAndBundle(),
				_bundleToLoad.GetAllChildren(),
				false,
				null) as DashBoardQueryBundleViewModel;
		}

		private System.Collections.Generic.List<ViewModel> GetBundableItemsAndBundle()
		{
			// ToList builds a new list, so appending the bundle itself leaves the bundle's own
			// item collection unchanged.
			var itemsToQuery = this._bundleToLoad.GetAllBundableItems().ToList();
			itemsToQuery.Add(this._bundleToLoad);

			return itemsToQuery;
		}

		private void AddExceptionsToErrorProvider(Exception exception)
		{
			if (exception != null)
			{
				ErrorProvider.Instance.AddError(exception);
			}
		}

		private void MarkBundleAsFailed(Exception exception)
		{
			if (exception != null)
			{
				_bundleToLoad.MarkChildrenAsFailed(exception.Message);
				_bundleToLoad.SetDashboardAsParentToBundableItems();
				_bundleToLoad.InvokeChildrenAfterCalculationAction();
			}
		}
	}
}
