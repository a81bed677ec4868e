/*
 * Groups a dashboard window's bundlable items into query bundles so that matching items can be
 * calculated together. Every public method builds its bundles through InitNewBundle, which seeds a
 * bundle from one item's context and calculation. PackBundles groups all items, the insert and
 * update variants build one bundle around a single changed item, and PackBundleByIds builds one
 * from a comma-separated id list. All of them read items from the window passed to the
 * constructor.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	public class DashBoardBundlePacker
	{
		private readonly DashBoardWindowModel _dashBoardWindow;

		public DashBoardBundlePacker(DashBoardWindowModel dashBoardWindow)
		{
			_dashBoardWindow = dashBoardWindow;
		}

		/// <summary>
		/// Finds the item whose EntityId, ignoring version, matches none in oldItems. If several
		/// items are new, the last one found wins. If none is new, it throws the
		/// DashBoard_Item_NotFound exception.
		/// </summary>
		public DashBoardQueryBundleViewModel PackBundleWithInsertedItem(List<ViewModel> oldItems)
		{
			ViewModel newItem = null;
			foreach (var cur in _dashBoardWindow.GetAllBundableItems())
			{
				if (!oldItems.Any(existingItem => existingItem.EntityId.EqualsIgnoreVersion(cur.EntityId)))
				{
					newItem = cur;
				}
			}

			if (newItem == null)
			{
				throw new Exception("DashBoard_Item_NotFound");
			}

			return PackBundle(newItem);
		}

		public DashBoardQueryBundleViewModel PackBundleWithUpdatedItem(EntityId updatedElementEntityId)
		{
			var newItem = _dashBoardWindow.GetAllBundableItems().FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(updatedElementEntityId));

			if (newItem == null)
			{
				throw new Exception("DashBoard_Item_NotFound");
			}

			return PackBundle(newItem);
		}

		private DashBoardQueryBundleViewModel PackBundle(ViewModel updatedItem)
		{
			var itemBundle = InitNewBundle(updatedItem);
			// Scans all bundlable items of the window and adds each one that the bundle's
			// IsMatchingBundle accepts.
			foreach (var cur in _dashBoardWindow.GetAllBundableItems())
			{
				var newBundable = cur as IDashboardItemBundlable;
				if (newBundable != null && itemBundle.IsMatchingBundle(newBundable))
				{
					itemBundle.AddBundleableItem(cur);
				}
			}

			return itemBundle;
		}

		/// <summary>
		/// Example: "12,,34" splits into "12" and "34", and each is compared to a child's
		/// InstanceId text. The first bundlable match seeds the bundle, and later ones are added
		/// without a matching check. Unknown ids and non-bundlable children are skipped, and null
		/// or empty input returns null.
		/// </summary>
		public DashBoardQueryBundleViewModel PackBundleByIds(string selectedInstanceIds)
		{
			DashBoardQueryBundleViewModel itemBundle = null;
			if (selectedInstanceIds == null)
			{
				selectedInstanceIds = string.Empty;
			}

			var children = _dashBoardWindow.GetAllChildren();
			var selectedIds = selectedInstanceIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var instanceIdAsString in selectedIds)
			{
				var changedElement = children.FirstOrDefault(cur => cur.InstanceId.ToString() == instanceIdAsString);

				var bundleableElement = changedElement as IDashboardItemBundlable;
				if (bundleableElement != null)
				{
					if (itemBundle != null)
					{
						itemBundle.AddBundleableItem(changedElement);
					}
					else
					{
						itemBundle = InitNewBundle(changedElement);
					}
				}
			}

			return itemBundle;
		}

		public IEnumerable<DashBoardQueryBundleViewModel> PackBundles(Predicate<IDashboardItemStatus> statusPredicate = null)
		{
			var itemBundles = new List<DashBoardQueryBundleViewModel>();

			foreach (var currentChild in _dashBoardWindow.GetAllBundableItems())
			{
				var status = currentChild as IDashboardItemStatus;
				// Items that do not expose a status pass the filter whatever the predicate says.
				if (statusPredicate == null || status == null || statusPredicate(status))
				{
					var bundableItem = currentChild as IDashboardItemBundlable;
					if (bundableItem != null)
					{
						// Each item joins the first existing bundle that accepts it; otherwise it
						// starts a new one.
						DashBoardQueryBundleViewModel itemBundle = itemBundles.FirstOrDefault(cur => cur.IsMatchingBundle(bundableItem));
						if (itemBundle != null)
						{
							itemBundle.AddBundleableItem(currentChild);
						}
						else
						{
							itemBundles.Add(InitNewBundle(currentChild));
						}
					}
				}
			}

			return GetBundlesOrderedByHeavinessThenItemCount(itemBundles);
		}

		private DashBoardQueryBundleViewModel InitNewBundle(ViewModel itemViewModel)
		{
			var itemBundle = new DashBoardQueryBundleViewModel();
			itemBundle.Init(_dashBoardWindow.EntityId, null, _dashBoardWindow);

			var bundableItem = itemViewModel as IDashboardItemBundlable;
			if (bundableItem != null)
			{
				// The bundle's context prefers the deviance element id, yet the calculation below
				// is initialised with the item's plain context element id.
				itemBundle.ContextElementId = bundableItem.DevianceBundleElementId ?? bundableItem.ContextElementId;

				var calculation = new DashBoardCalculationViewModel();
				calculation.CalculationFullTypeName = bundableItem.Calculation.CalculationFullTypeName;
				calculation.CalculationHeaviness = bundableItem.Calculation.CalculationHeaviness;
				calculation.Init(bundableItem.ContextElementId, null, itemBundle);
				itemBundle.Calculation = calculation;

				itemBundle.AddBundleableItem(itemViewModel);
			}

			return itemBundle;
		}

		private static IEnumerable<DashBoardQueryBundleViewModel> GetBundlesOrderedByHeavinessThenItemCount(IEnumerable<DashBoardQueryBundleViewModel> queryBundles)
		{
			return queryBundles.OrderBy(cur => cur.Calculation.CalculationHeaviness)
							   .ThenBy(cur => cur.GetAllBundableItems().Count());
		}
	}
}
