/*
 * Loads a dashboard's query bundles in the background while tracking which dashboards have bundles
 * in flight. A static dictionary maps each loading bundle's InstanceId to its dashboard id; an
 * entry is added before each load and removed after it, and IsInvokingLoadingDashboardBlocked
 * reads the dictionary. A static lock lets only one call's set of bundles load at a time.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
	using Ixtevo.RiaFramework.RiaViewData;

	public static class DashboardQueryBundleSemaphoreProxy
	{
		private static readonly ConcurrentDictionary<long, EntityId> BundleIdToCurrentLoadingDashboardIdDictionary = new ConcurrentDictionary<long, EntityId>();

		private static readonly object _calculateOneDashboardAtTimeLockObject = new object();

		public static bool IsInvokingLoadingDashboardBlocked(EntityId dashboardId)
		{
			return BundleIdToCurrentLoadingDashboardIdDictionary.Any(item => item.Value.EqualsIgnoreVersion(dashboardId));
		}

		public static void InvokeLoadingBundlesAsync(IEnumerable<DashBoardQueryBundleViewModel> bundlesToLoad, DashBoardWindowModel windowModel)
		{
			// Returns at once. Loading runs in a started task whose handle is discarded, so
			// callers cannot wait for it.
			Task.Factory.StartNew(() => InvokeLoadingBundlesWithLock(bundlesToLoad, windowModel));
		}

		private static void InvokeLoadingBundlesWithLock(IEnumerable<DashBoardQueryBundleViewModel> bundlesToLoad, DashBoardWindowModel windowModel)
		{
			lock (_calculateOneDashboardAtTimeLockObject)
			{
				// Returns without doing any work when no bundles are given.
				if (!bundlesToLoad.Any())
				{
					if (!bundlesToLoad.Any(cur => cur != null))
					{
						return;
					}
				}

				if (IsInvokingLoadingDashboardBlocked(windowModel.EntityId))
				{
					return;
				}

				// Bundles load in parallel. After all have finished, each bundle that still has a
				// failed item is loaded once more, one at a time.
				Parallel.ForEach(bundlesToLoad, bundleToLoad => LoadBundleWithBlockingMechanismn(windowModel, bundleToLoad));

				foreach (var bundleToLoad in bundlesToLoad)
				{
					if (bundleToLoad.GetAllBundableItems().OfType<IDashboardItemStatus>().Any(item => item.ItemStatus == DashBoardItemStatus.Failed))
					{
						LoadBundleWithBlockingMechanismn(windowModel, bundleToLoad);
					}
				}
			}
		}

		private static void LoadBundleWithBlockingMechanismn(DashBoardWindowModel windowModel, DashBoardQueryBundleViewModel bundleToLoad)
		{
			// The finally block removes the entry even when loading throws, so the dashboard does
			// not stay reported as loading.
			BlockBundle(bundleToLoad, windowModel.EntityId);
			try
			{
				LoadBundle(bundleToLoad);
			}
			finally
			{
				ReleaseBundle(bundleToLoad);
			}
		}

		private static void BlockBundle(DashBoardQueryBundleViewModel dashboardQueryBundle, EntityId dashboardId)
		{
			// TryAdd leaves an existing entry for the same bundle InstanceId unchanged.
			BundleIdToCurrentLoadingDashboardIdDictionary.TryAdd(dashboardQueryBundle.InstanceId, dashboardId);
		}

		private static void LoadBundle(DashBoardQueryBundleViewModel bundleToLoad)
		{
			var bundleLoader = new DashBoardBundleLoader(bundleToLoad);
			bundleLoader.CalculateAndQueryItemsAsBundle();
		}

		private static void ReleaseBundle(DashBoardQueryBundleViewModel dashboardQueryBundle)
		{
			EntityId dashBoardId;
			BundleIdToCurrentLoadingDashboardIdDictionary.TryRemove(dashboardQueryBundle.InstanceId, out dashBoardId);
		}
	}
}
