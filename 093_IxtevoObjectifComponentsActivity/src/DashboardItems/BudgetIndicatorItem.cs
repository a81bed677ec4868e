/*
 * Exposes the budget figures of an activity as a currency dashboard indicator. The dashboard runs
 * ActivityCostsCalculation, and CopyCalculationDataToItem then copies the cumulated, distributed
 * or free budget from the resulting ActivityTreeViewData into the item's Value. The figure is
 * chosen by the detailed type stored in the item's XML configuration.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardCalculation;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using KPIConfiguration=Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration.KPIConfiguration;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems
{
    public class BudgetIndicatorItem:DashBoardKeyPerformanceIndicatorItemBase
    {
        /// <summary>
        /// Yields the three selectable figures in this order, and each one has exactly one case in
        /// CopyCalculationDataToItem. CumulatedBudget, listed first, is also the default.
        /// </summary>
        public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get
            {
                yield return DashBoardItemDetailedType.CumulatedBudget;
                yield return DashBoardItemDetailedType.DistributedBudget;
                yield return DashBoardItemDetailedType.FreeBudget;
            }
        }

        public override DashBoardItemDetailedType DefaultDetailedType
        {
            get
            {
                return DashBoardItemDetailedType.CumulatedBudget;
            }
        }

        public override Type GetDashBoardCalculation()
        {
            return typeof(ActivityCostsCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // A null result, or one that is not an ActivityTreeViewData, leaves Value as it was.
            var data = calculationResult as ActivityTreeViewData;
            if (data == null) return;
            var config = KPIConfiguration.FromXml(resultViewData.KPIConfiguration);
            // A detailed type that belongs to another indicator, such as AdditionalActualCosts in
            // a wrongly set configuration, matches no case and leaves Value unchanged.
            switch (config.DetailedType)
            {
                case DashBoardItemDetailedType.CumulatedBudget:
                    resultViewData.Value = data.CumulatedBudget;
                    break;
                case DashBoardItemDetailedType.DistributedBudget:
                    resultViewData.Value = data.DistributedBudget;
                    break;
                case DashBoardItemDetailedType.FreeBudget:
                    resultViewData.Value = data.FreeBudget;
                    break;
            }
        }
        
        protected override string GetKey()
        {
            // Builds "_LOCALIZE_|" plus the runtime type's full name, so the key changes whenever
            // the class is renamed or moved to another namespace.
            return "_LOCALIZE_|" + GetType().FullName;
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            return DashBoardReportingUnit.Currency;
        }
    }
}
