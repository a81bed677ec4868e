/*
 * Builds the selected dashboard items view data from two lists, one for KPIs and one for charts.
 * Each list is passed to the view data factory, which turns its elements into
 * SelectedDashBoardItemViewData at the given depth and filter. Both lists are created empty here
 * and nothing is added to them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectedDashBoardItemsViewDataService : EntityViewDataServiceBase<SelectedDashBoardItemsViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectedDashBoardItemsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int num = Math.Max(0, depth - 1);
            IEnumerable<IElement> dashBoardChartElements = new List<IElement>();
            IEnumerable<IElement> dashBoardKPIElements = new List<IElement>();

            // KPIs are built before charts. Each call gets its own list, so the two resulting
            // collections are independent of each other.
            resultViewData.DashBoardIKPIs = ViewDataServiceFactory.QueryViewDataCollection<SelectedDashBoardItemViewData>(session, dashBoardKPIElements, depth, filter);
            resultViewData.DashBoardCharts = ViewDataServiceFactory.QueryViewDataCollection<SelectedDashBoardItemViewData>(session, dashBoardChartElements, depth, filter);

        }
    }
}
