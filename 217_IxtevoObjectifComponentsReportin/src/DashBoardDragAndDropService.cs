/*
 * Moves a dragged dashboard item (KPI, chart or view) into a target group, just before a target
 * item, and returns the rebuilt dashboard window. ExecuteCommand passes the one supported
 * operation to InsertItemAbove. Init then loads the dashboard, the target and the dragged entity
 * into instance fields and applies the client's current group ids and positions to the entities.
 * MoveDashBoardItem reorders the target group and numbers its positions again, the dashboard is
 * saved, and a fresh window is queried and merged with the old window's item info. Each call
 * overwrites the shared fields, so Init must run before any other step.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
	using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using DashBoardWindowData = Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.DashBoardWindowData;
	
	public class DashBoardDragAndDropService : IModelService
	{
		/// <summary>
		/// Per-call state set by Init and read by the move, save and query steps that follow it.
		/// </summary>
		private DashBoardWindowData _oldDashBoardWindow;
		private ViewData _targetViewData;
		private ViewData _draggedViewData;
		private ReportingEntityWrapper.DashBoard _currentDashboard;
		private object _draggedItem;
		private object _targetItem;
		private string _targetGroupId;

		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData result = null;

			// Any other operation id throws rather than returning null.
			if (operationId == "InsertItemAbove")
			{
				result = this.InsertItemAbove(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return result;
		}

		public ViewData InsertItemAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			this.Init(session, contextEntity, inputViewDatas.ToList());
			return this.InsertItemAboveAndQueryDashboard(session);
		}

		/// <summary>
		/// Expects exactly three view datas in a fixed order: the current window, the drop target,
		/// then the dragged item.
		/// </summary>
		private void Init(RiaSession session, object contextEntity, List<ViewData> inputViewDatas)
		{
			if(inputViewDatas.Count() != 3)
			{
				throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
			}

            this._oldDashBoardWindow = inputViewDatas[0] as DashBoardWindowData;
            this._targetViewData = inputViewDatas[1];
            this._draggedViewData = inputViewDatas[2];

            // The target may be an item or a whole group, but only an item can be dragged.
            if (
                    !(this._targetViewData is DashBoardItemKPIViewData) && 
                    !(this._targetViewData is DashBoardItemChartViewData) && 
                    !(this._targetViewData is DashBoardItemViewViewData) &&
                    !(this._targetViewData is DashBoardGroupViewData)
                )
			{
				throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
			}

			if (!(this._draggedViewData is DashBoardItemKPIViewData) && 
				!(this._draggedViewData is DashBoardItemChartViewData) && 
				!(this._draggedViewData is DashBoardItemViewViewData)
                )
			{
				throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
			}

            if (this._oldDashBoardWindow == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_WindowNull");
            }

            this._currentDashboard = EntityService.QueryEntity<ReportingEntityWrapper.DashBoard>(session, this._oldDashBoardWindow.EntityId);
            // The configuration sent by the client replaces the stored one, so the save keeps the
            // client's layout settings.
            this._currentDashboard.DashBoardConfiguration = this._oldDashBoardWindow.DashBoardConfiguration;
            // A target without an entity id (such as a group) has no item to insert before, so
            // MoveDashBoardItem appends to the end of the group.
            if(_targetViewData.EntityId == null)
            {
                _targetItem = null;
            }
            else
            {
                _targetItem = EntityService.QueryEntity(session, _targetViewData.EntityId);
            }

            this._draggedItem = EntityService.QueryEntity(session, this._draggedViewData.EntityId);

            this.InitTargetGroupId();
            // Runs after the target group is known, so positions and group ids already rearranged
            // on the client are in place before the move is computed.
            UpdateItemGroupIdsAndPositions(session);
        }

        /// <summary>
        /// Copies group id and position from each item in the old window onto the entity queried by
        /// that item's id, for KPIs, charts and views.
        /// </summary>
        private void UpdateItemGroupIdsAndPositions(RiaSession session)
        {
            foreach(DashBoardItemKPIViewData item in _oldDashBoardWindow.DashBoardKPIs.Items)
            {
                var currentItem = EntityService.QueryEntity(session, item.EntityId);

                SetItemGroupId(currentItem, item.GroupId);
                SetItemPosition(currentItem, item.Position);
            }

            foreach (DashBoardItemChartViewData item in _oldDashBoardWindow.DashBoardCharts.Items)
            {
                var currentItem = EntityService.QueryEntity(session, item.EntityId);

                SetItemGroupId(currentItem, item.GroupId);
                SetItemPosition(currentItem, item.Position);
            }

            foreach (DashBoardItemViewViewData item in _oldDashBoardWindow.DashBoardViews.Items)
            {
                var currentItem = EntityService.QueryEntity(session, item.EntityId);

                SetItemGroupId(currentItem, item.GroupId);
                SetItemPosition(currentItem, item.Position);
            }
        }

        /// <summary>
        /// Reads the group id from whichever of the four accepted target types was given; the
        /// target is always one of them once Init's type check passes.
        /// </summary>
        private void InitTargetGroupId()
		{
            if (this._targetViewData is DashBoardGroupViewData)
            {
                _targetGroupId = ((DashBoardGroupViewData)_targetViewData).GroupId;
            }
            else if (this._targetViewData is DashBoardItemChartViewData)
            {
                _targetGroupId = ((DashBoardItemChartViewData)_targetViewData).GroupId;
            }
            else if (this._targetViewData is DashBoardItemKPIViewData)
            {
                _targetGroupId = ((DashBoardItemKPIViewData)_targetViewData).GroupId;
            }
            else if (this._targetViewData is DashBoardItemViewViewData)
            {
                _targetGroupId = ((DashBoardItemViewViewData)_targetViewData).GroupId;
            }
		}

		/// <summary>
		/// The save has to come before the query, so the new window reflects the move. The old
		/// window's item info is then copied into the new one.
		/// </summary>
		private ViewData InsertItemAboveAndQueryDashboard(RiaSession session)
		{
			this.MoveDashBoardItem(session);
			this.SaveDashboard(session);

			DashBoardWindowData dashBoard = this.QueryNewDashBoard(session);
			DashBoardService.CopyItemInfoIntoNewerDashBoard(this._oldDashBoardWindow, ref dashBoard);
			return dashBoard;
		}

		/// <summary>
		/// Example: the group holds A(0), B(1), C(2) and C is dropped on A. Removing C gives [A,
		/// B], A is found at index 0, inserting gives [C, A, B], and the positions become 0, 1, 2.
		/// </summary>
		private void MoveDashBoardItem(RiaSession session)
		{
			List<object> targetGroupItems = this.GetGroupItemsSortedByPosition(_targetGroupId);
			// Drop the dragged item from the list if it already sits in the target group, so it is
			// not counted twice.
			targetGroupItems.RemoveAll(item => EntityService.GetEntityId(session, item).Id == this._draggedViewData.EntityId.Id);
			int targetNewIndex = 0;
			 
			// Appends when there is no target item. It also appends when the target is not found
			// in the group.
			if (_targetItem == null)
			{
                targetNewIndex = targetGroupItems.Count();
			} 
			else 
            {
                targetNewIndex = targetGroupItems.FindIndex(item => EntityService.GetEntityId(session, item).Id == this._targetViewData.EntityId.Id);
				if(targetNewIndex < 0)
                {
					targetNewIndex = targetGroupItems.Count();
				}
			}

			// The group id is set before the positions are numbered again, so the dragged item
			// ends up in the target group even if it came from another group.
			this.SetItemGroupId(_draggedItem, _targetGroupId);
			targetGroupItems.Insert(targetNewIndex, _draggedItem);

			this.ReInitializePositions(targetGroupItems);
		}

		/// <summary>
		/// Numbers the items 0, 1, 2, … in list order. Only the target group is numbered again; the
		/// group the item left keeps its existing positions.
		/// </summary>
		private void ReInitializePositions(List<object> targetGroupItems)
		{
			int i = 0;
			foreach(object item in targetGroupItems)
			{
                SetItemPosition(item, i++);
			}
		}

        /// <summary>
        /// Objects that are not a KPI, chart or view are left unchanged.
        /// </summary>
        private void SetItemPosition(object item, long position)
        {
            if (item is DashBoardKPI)
            {
                ((DashBoardKPI)item).Position = position;
            }
            else if (item is DashBoardChart)
            {
                ((DashBoardChart)item).Position = position;
            }
            else if (item is DashBoardView)
            {
                ((DashBoardView)item).Position = position;
            }
        }

        /// <summary>
        /// Like SetItemPosition, this ignores objects of any other type.
        /// </summary>
        private void SetItemGroupId(object item, string groupId)
		{
			if (item is DashBoardKPI)
			{
				((DashBoardKPI)item).GroupId = groupId;
			}
            else if (item is DashBoardChart)
            {
                ((DashBoardChart)item).GroupId = groupId;
            }
            else if (item is DashBoardView)
            {
                ((DashBoardView)item).GroupId = groupId;
            }
        }

		private void SaveDashboard(RiaSession session)
		{
			session.SaveOrUpdate(this._currentDashboard);
		}

		private DashBoardWindowData QueryNewDashBoard(RiaSession session)
		{
			// Builds a new window view data from the saved dashboard entity.
			return ViewDataServiceFactory.QueryViewData<DashBoardWindowData>(session, this._currentDashboard, 1);
		}

        /// <summary>
        /// Gathers the dashboard's KPIs, charts and views whose group id matches and orders them by
        /// position. OrderBy is stable, so at equal positions KPIs come before charts and charts
        /// before views.
        /// </summary>
        private List<object> GetGroupItemsSortedByPosition(string groupId)
        {
            // Keyed by the entity object, so adding the same object twice would throw.
            Dictionary<object, long> items = new Dictionary<object, long>();

            foreach (DashBoardKPI item in _currentDashboard.DashBoardKPIs.Where(item => item.GroupId == groupId))
            {
                items.Add(item, item.Position);
            }
            foreach (DashBoardChart item in _currentDashboard.DashBoardCharts.Where(item => item.GroupId == groupId))
            {
                items.Add(item, item.Position);
            }
            foreach (DashBoardView item in _currentDashboard.DashBoardViews.Where(item => item.GroupId == groupId))
            {
                items.Add(item, item.Position);
            }

            return items.OrderBy(item => item.Value).Select(item => item.Key).ToList();
        }
	}
}
