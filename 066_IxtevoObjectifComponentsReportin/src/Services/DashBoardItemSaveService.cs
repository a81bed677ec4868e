/*
 * Saves a dashboard item dialog to the server and packs the query bundle that must be recalculated
 * afterwards. SaveItem chooses insert or update by whether the dialog has an EntityId, calls
 * DashBoardItemQueryService, and hands the resulting dashboard to DashBoardBundlePacker. The
 * SaveAndInitNewItem overloads wrap SaveItem for chart, KPI and view dialogs and run the bundle's
 * after-save-and-new hooks. They then return a fresh dialog of the same kind that carries over the
 * settings needed to add another item.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using System.Linq;

	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	public static class DashBoardItemSaveService
	{
		public static DashBoardQueryBundleViewModel SaveItem(ViewModel dialogModel)
		{
			DashBoardWindowModel dashBoardWithNewItem;
			return SaveItem(dialogModel, out dashBoardWithNewItem);
		}

		public static DashBoardQueryBundleViewModel SaveItem(ViewModel dialogModel, out DashBoardWindowModel dashBoardWithNewItem)
		{
			// The dialog is removed from the view model factory before anything else, so this
			// happens even when the early null return below is taken.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
			dashBoardWithNewItem = null;

			var oldDashBoard = dialogModel.ParentViewModel as DashBoardWindowModel;
			// Without a dashboard parent nothing is saved and the out dashboard stays null.
			if (oldDashBoard == null)
			{
				return null;
			}

			// The dashboard's layout configuration is updated before either server operation runs.
			DashboardLayoutService.UpdateDashDashboardConfiguration(oldDashBoard);

			DashBoardQueryBundleViewModel newItemBundle;
			if (dialogModel.EntityId == null)
			{
				newItemBundle = InsertItemAndPackBelongingItems(dialogModel, oldDashBoard, out dashBoardWithNewItem);
			}
			else
			{
				newItemBundle = UpdateItemAndPackBelongingItems(dialogModel, oldDashBoard, out dashBoardWithNewItem);
			}

			return newItemBundle;
		}

		private static DashBoardQueryBundleViewModel UpdateItemAndPackBelongingItems(ViewModel dialogModel, DashBoardWindowModel oldDashBoard, out DashBoardWindowModel dashBoardWithNewItem)
		{
			dashBoardWithNewItem = DashBoardItemQueryService.UpdateItemAndQueryDashboard(dialogModel, oldDashBoard);
			// Packs from the dashboard held before the update, not the one the server returned,
			// and locates the item by the dialog's EntityId.
			return new DashBoardBundlePacker(oldDashBoard).PackBundleWithUpdatedItem(dialogModel.EntityId);
		}

		private static DashBoardQueryBundleViewModel InsertItemAndPackBelongingItems(ViewModel dialogModel, DashBoardWindowModel oldDashBoard, out DashBoardWindowModel dashBoardWithNewItem)
		{
			// The item list is copied before inserting, so the packer can identify the new item as
			// the one absent from this snapshot.
			var oldItems = oldDashBoard.GetAllItems().ToList();
			var newItemKPI = dialogModel as DashBoardItemKPIDialogModel;
			if (newItemKPI != null)
			{
				// New KPI, chart and view items are placed after the last item of their target
				// group.
				newItemKPI.Position = GetNewItemPosition(oldDashBoard, newItemKPI.GroupId);
			}

			var newItemChart = dialogModel as DashBoardItemChartDialogModel;
			if (newItemChart != null)
			{
				newItemChart.Position = GetNewItemPosition(oldDashBoard, newItemChart.GroupId);
			}

			var newItemView = dialogModel as DashBoardItemViewDialogModel;
			if (newItemView != null)
			{
				newItemView.Position = GetNewItemPosition(oldDashBoard, newItemView.GroupId);
			}

			dashBoardWithNewItem = DashBoardItemQueryService.InsertItemAndQueryDashboard(dialogModel, oldDashBoard);
			// Unlike the update path, packing uses the dashboard returned by the insert, since the
			// new item must be found among its items.
			return new DashBoardBundlePacker(dashBoardWithNewItem).PackBundleWithInsertedItem(oldItems);
		}

		/// <summary>
		/// Returns one more than the highest Position in the group; for example, positions 0, 3 and
		/// 5 give 6. A missing or empty group gives 0.
		/// </summary>
		private static long GetNewItemPosition(DashBoardWindowModel dashBoard, string groupId)
		{
			long newPositionRatio = 0;
			var dashBoardGroup = dashBoard.DashBoardGroups.Where(group => group.GroupId == groupId).FirstOrDefault();
			if (dashBoardGroup != null && dashBoardGroup.DashBoardItems.Any())
			{
				newPositionRatio = dashBoardGroup.DashBoardItems.Cast<IDashboardItem>().Max(item => item.Position) + 1;
			}

			return newPositionRatio;
		}

		public static DashBoardItemChartDialogModel SaveAndInitNewItem(DashBoardItemChartDialogModel dialogModel, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			DashBoardWindowModel dashBoard;
			return SaveAndInitNewItem(dialogModel, out dashBoard, out bundleToLoad);
		}

		public static DashBoardItemChartDialogModel SaveAndInitNewItem(DashBoardItemChartDialogModel dialogModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
			// Dialog settings are captured before saving so that the replacement dialog can reuse
			// them for the next item.
			EntityId contextElementId = dialogModel.ContextElementId;
			string contextElementName = dialogModel.ContextElementName;
			string itemTypeName = dialogModel.DashBoardItemTypeName;
			DashBoardItemDetailedType itemDetailedType = dialogModel.DashBoardItemDetailedType;
				
			bundleToLoad = SaveItem(dialogModel, out dashBoard);
			// The after-save-and-new hooks run on the bundle before the replacement dialog is
			// created.
			bundleToLoad.InvokeChildrenAfterSaveAndNewAction();

			// The new dialog is created under the dashboard the server returned. If creation
			// yields null, null is returned even though the item is already saved and bundleToLoad
			// is set.
			var newDialogModel = ViewModelService.InitViewModel<DashBoardItemChartDialogModel>(dashBoard, 0, null);
			if (newDialogModel == null)
			{
				return null;
			}

			newDialogModel.SetParentViewModel(dashBoard);
			newDialogModel.ContextElementId = contextElementId;
			newDialogModel.ContextElementName = contextElementName;
			newDialogModel.DashBoardItemTypeName = itemTypeName;
			newDialogModel.DashBoardItemDetailedType = itemDetailedType;
			newDialogModel.GroupId = dialogModel.GroupId;
			return newDialogModel;
		}

		public static DashBoardItemKPIDialogModel SaveAndInitNewItem(DashBoardItemKPIDialogModel dialogModel, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			DashBoardWindowModel dashBoard;
			return SaveAndInitNewItem(dialogModel, out dashBoard, out bundleToLoad);
		}

		public static DashBoardItemKPIDialogModel SaveAndInitNewItem(DashBoardItemKPIDialogModel dialogModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
			EntityId contextElementId = dialogModel.ContextElementId;
			string contextElementName = dialogModel.ContextElementName;
			string itemTypeName = dialogModel.DashBoardItemTypeName;
			DashBoardItemDetailedType itemDetailedType = dialogModel.DashBoardItemDetailedType;

			bundleToLoad = SaveItem(dialogModel, out dashBoard);
			bundleToLoad.InvokeChildrenAfterSaveAndNewAction();

			var newDialogModel = ViewModelService.InitViewModel<DashBoardItemKPIDialogModel>(dashBoard, 0, null);
			if (newDialogModel == null)
			{
				return null;
			}

			newDialogModel.SetParentViewModel(dashBoard);
			newDialogModel.ContextElementId = contextElementId;
			newDialogModel.ContextElementName = contextElementName;
			newDialogModel.DashBoardItemTypeName = itemTypeName;
			newDialogModel.DashBoardItemDetailedType = itemDetailedType;
			newDialogModel.GroupId = dialogModel.GroupId;
			return newDialogModel;
		}

		public static DashBoardItemViewDialogModel SaveAndInitNewItem(DashBoardItemViewDialogModel dialogModel, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			DashBoardWindowModel dashBoard;
			return SaveAndInitNewItem(dialogModel, out dashBoard, out bundleToLoad);
		}

		public static DashBoardItemViewDialogModel SaveAndInitNewItem(DashBoardItemViewDialogModel dialogModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
			// View dialogs carry over only their type name and group, not the context element or
			// the detailed type.
			string itemTypeName = dialogModel.DashBoardItemTypeName;

			bundleToLoad = SaveItem(dialogModel, out dashBoard);
			bundleToLoad.InvokeChildrenAfterSaveAndNewAction();

			var newDialogModel = ViewModelService.InitViewModel<DashBoardItemViewDialogModel>(dashBoard, 0, null);
			if (newDialogModel == null)
			{
				return null;
			}

			newDialogModel.SetParentViewModel(dashBoard);
			newDialogModel.DashBoardItemTypeName = itemTypeName;
			newDialogModel.GroupId = dialogModel.GroupId;
			return newDialogModel;
		}
	}
}
