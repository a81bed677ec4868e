/*
 * Holds one group of dashboard items that DashBoardCalculationBundlePacker puts together because
 * they share a calculation full type name and a context element. The three item lists start empty
 * and are filled from outside. GetBundleItems flattens them into one list of ViewData.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper
{
    public class DashBoardCalculationBundle
    {
        public DashBoardCalculationBundle(string calculationFullTypeName, IElement contextElement)
        {
            CalculationFullTypeName = calculationFullTypeName;
            // The context element comes from the first item added; later items join the bundle
            // only with the same calculation type and context element.
            ContextElement = contextElement;
            // The setters are private, so callers can add to these lists but never replace them.
            DashBoardItemKPIs = new List<DashBoardItemKPIViewData>();
            DashBoardItemCharts = new List<DashBoardItemChartViewData>();
            DashBoardItemViews = new List<DashBoardItemViewViewData>();
        }

        public string CalculationFullTypeName { get; private set; }

        public IElement ContextElement { get; private set; }

        public List<DashBoardItemKPIViewData> DashBoardItemKPIs { get; private set; }

        public List<DashBoardItemChartViewData> DashBoardItemCharts { get; private set; }

        public List<DashBoardItemViewViewData> DashBoardItemViews { get; private set; }

        public List<ViewData> GetBundleItems()
        {
            // Each call builds a new list ordered KPIs, then charts, then views, whatever the
            // order the items were added in. For example, two KPIs and one chart come back as
            // those two KPIs followed by the chart.
            var result = new List<ViewData>();

            result.AddRange(DashBoardItemKPIs);
            result.AddRange(DashBoardItemCharts);
            result.AddRange(DashBoardItemViews);

            return result;
        }
    }
}
