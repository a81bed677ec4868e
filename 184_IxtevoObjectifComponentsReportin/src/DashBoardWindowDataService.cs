using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Reads a dashboard into the window that shows it: its own fields, its charts, KPIs and views
	/// through their item services, and its groups from the layout configuration it stores.
	/// </summary>
	public class DashBoardWindowDataService : EntityViewDataServiceBase<DashBoardWindowData, DashBoard>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardWindowData resultViewData, object parentEntity, DashBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<object> dashBoardCharts = new List<object>();
			IEnumerable<object> dashBoardKPIs = new List<object>();
			IEnumerable<object> dashBoardViews = new List<object>();
			var dashBoardGroups = new List<DashBoardGroupViewData>();

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.DashBoardConfiguration = sourceEntity.DashBoardConfiguration;

				// The items are read at every depth: the dashboard service queries the window at
				// depth 0 after an item is saved and shows the items it gets back. The client's
				// filter applies to them.
				dashBoardCharts = GetItems(session, sourceEntity.DashBoardCharts, nameof(resultViewData.DashBoardCharts), filter);
				dashBoardKPIs = GetItems(session, sourceEntity.DashBoardKPIs, nameof(resultViewData.DashBoardKPIs), filter);
				dashBoardViews = GetItems(session, sourceEntity.DashBoardViews, nameof(resultViewData.DashBoardViews), filter);

				// The groups are no entities: they stand in the configuration the window writes
				// (DashBoardWindowModel.UpdateDashBoardConfiguration); a dashboard without one has
				// no groups yet.
				if (!string.IsNullOrWhiteSpace(sourceEntity.DashBoardConfiguration))
				{
					var groups = DashBoardConfiguration.FromXml(sourceEntity.DashBoardConfiguration).Groups;
					if (groups != null)
					{
						dashBoardGroups.AddRange(groups.Select(group => new DashBoardGroupViewData
						{
							GroupId = group.GroupId,
							Name = group.Name,
							Position = group.Position,
							GroupSize = group.GroupSize
						}));
					}
				}

				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
			}

			resultViewData.DashBoardCharts = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemChartViewData>(session, dashBoardCharts, depth, filter);
			resultViewData.DashBoardKPIs = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemKPIViewData>(session, dashBoardKPIs, depth, filter);
			resultViewData.DashBoardViews = ViewDataServiceFactory.QueryViewDataCollection<DashBoardItemViewViewData>(session, dashBoardViews, depth, filter);
			resultViewData.DashBoardGroups = new ViewDataCollection<DashBoardGroupViewData>(dashBoardGroups);
		}
	}
}
