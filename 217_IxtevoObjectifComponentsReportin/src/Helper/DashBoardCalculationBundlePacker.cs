/*
 * Splits a query bundle's charts, KPIs and views into DashBoardCalculationBundle groups, one for
 * each distinct pair of calculation full type name and context element id. Items are visited in
 * three passes: charts, then KPIs, then views. Each item joins the first existing bundle with a
 * matching pair, or starts a new bundle whose context element is loaded through EntityService. The
 * contextIds dictionary keeps the raw id each bundle was created from, because the bundle itself
 * stores only the loaded element.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper
{
    public class DashBoardCalculationBundlePacker
    {
        /// <summary>
        /// Groups items by calculation full type name and context element, so items with the same
        /// calculation but a different context element get separate bundles.
        /// </summary>
        public List<DashBoardCalculationBundle> PackBundles(RiaSession session, DashBoardQueryBundleViewData queryBundle)
        {
            var result = new List<DashBoardCalculationBundle>();
            // Matching compares these stored ids, not the loaded elements. Every bundle gets its
            // entry right after it is added to result, so the lookups below always find the key.
            var contextIds = new Dictionary<DashBoardCalculationBundle, object>();

            foreach (DashBoardItemChartViewData charts in queryBundle.DashBoardItemCharts.Items)
            {
                // The static Equals(object, object) treats two null ids as equal and otherwise
                // uses the id's own Equals, so boxed value ids compare by value. The search is
                // linear over the bundles already created.
                DashBoardCalculationBundle bundle = result.FirstOrDefault(cur => cur.CalculationFullTypeName == charts.Calculation.CalculationFullTypeName && Equals(contextIds[cur], charts.ContextElementId));
                if (bundle != null)
                {
                    bundle.DashBoardItemCharts.Add(charts);
                    continue;
                }

                // Charts are handled first, so a chart creates the bundle for its calculation and
                // context element.
                DashBoardCalculationBundle newBundle = InitNewBundle(session, charts);
                newBundle.DashBoardItemCharts.Add(charts);
                result.Add(newBundle);
                contextIds[newBundle] = charts.ContextElementId;
            }

            // A KPI can join a bundle that a chart created, so a chart and a KPI with the same
            // calculation and context id end up in one bundle.
            foreach (var kpi in queryBundle.DashBoardItemKPIs.Items)
            {
                DashBoardCalculationBundle bundle = result.FirstOrDefault(cur => cur.CalculationFullTypeName == kpi.Calculation.CalculationFullTypeName && Equals(contextIds[cur], kpi.ContextElementId));
                if (bundle != null)
                {
                    bundle.DashBoardItemKPIs.Add(kpi);
                    continue;
                }

                DashBoardCalculationBundle newBundle = InitNewBundle(session, kpi);
                newBundle.DashBoardItemKPIs.Add(kpi);
                result.Add(newBundle);
                contextIds[newBundle] = kpi.ContextElementId;
            }

            // Views follow the same rule and can join bundles started by charts or KPIs.
            foreach (var view in queryBundle.DashBoardItemViews.Items)
            {
                DashBoardCalculationBundle bundle = result.FirstOrDefault(cur => cur.CalculationFullTypeName == view.Calculation.CalculationFullTypeName && Equals(contextIds[cur], view.ContextElementId));
                if (bundle != null)
                {
                    bundle.DashBoardItemViews.Add(view);
                    continue;
                }

                DashBoardCalculationBundle newBundle = InitNewBundle(session, view);
                newBundle.DashBoardItemViews.Add(view);
                result.Add(newBundle);
                contextIds[newBundle] = view.ContextElementId;
            }

            // Example: chart A (calculation X, context 1), KPI B (X, 1), KPI C (X, 2) and view D
            // (Y, 1) give three bundles, {A, B}, {C} and {D}, in the order they were created.
            return result;
        }

        /// <summary>
        /// The three overloads differ only in the item type. The entity query runs once per new
        /// bundle, not once per item.
        /// </summary>
        private DashBoardCalculationBundle InitNewBundle(RiaSession session, DashBoardItemKPIViewData kpi)
        {
            IElement contextElement = EntityService.QueryEntity<IElement>(session, kpi.ContextElementId);
            return new DashBoardCalculationBundle(kpi.Calculation.CalculationFullTypeName, contextElement);
        }

        private DashBoardCalculationBundle InitNewBundle(RiaSession session, DashBoardItemChartViewData charts)
        {
            IElement contextElement = EntityService.QueryEntity<IElement>(session, charts.ContextElementId);
            return new DashBoardCalculationBundle(charts.Calculation.CalculationFullTypeName, contextElement);
        }

        private DashBoardCalculationBundle InitNewBundle(RiaSession session, DashBoardItemViewViewData view)
        {
            IElement contextElement = EntityService.QueryEntity<IElement>(session, view.ContextElementId);
            return new DashBoardCalculationBundle(view.Calculation.CalculationFullTypeName, contextElement);
        }
    }
}
