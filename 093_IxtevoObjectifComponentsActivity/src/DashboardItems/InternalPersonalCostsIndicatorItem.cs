/*
 * Presents the internal personnel cost figures of an activity as a dashboard indicator in
 * currency. After ActivityCostsCalculation has run, CopyCalculationDataToItem takes the
 * ActivityTreeViewData it produced and picks one of six figures by the detailed type in the item's
 * XML configuration. That figure is written to the item's Value. The selectable figures are listed
 * by AvailableDetailedTypes, and actual internal personnel costs are the default.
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
    public class InternalPersonalCostsIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        /// <summary>
        /// An iterator that yields six choices in a fixed order, each matched by one case in
        /// CopyCalculationDataToItem. A choice added here also needs a case there, or it would
        /// never set Value.
        /// </summary>
        public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get
            {
                yield return DashBoardItemDetailedType.InternalPersonalActualCosts;
                yield return DashBoardItemDetailedType.InternalPersonalActualCumulatedCosts;
                yield return DashBoardItemDetailedType.InternalPersonalPlannedCosts;
                yield return DashBoardItemDetailedType.InternalPersonalPlannedCumulatedCosts;
                yield return DashBoardItemDetailedType.RemainingInternalPersonalCosts;
                yield return DashBoardItemDetailedType.RemainingInternalPersonalPlannedCosts;
            }
        }

        public override DashBoardItemDetailedType DefaultDetailedType
        {
            get
            {
                // This equals the first yielded type, so the default is always one of the choices
                // the switch handles.
                return DashBoardItemDetailedType.InternalPersonalActualCosts;
            }
        }

        public override Type GetDashBoardCalculation()
        {
            return typeof(ActivityCostsCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // Only an ActivityTreeViewData can be read; a null result or any other type returns at
            // once with Value untouched.
            var data = calculationResult as ActivityTreeViewData;
            if (data == null) return;
            // The stored XML is parsed anew on every call. Only the six internal personnel types
            // below set Value, and any other detailed type leaves it as it was.
            var config = KPIConfiguration.FromXml(resultViewData.KPIConfiguration);
            switch (config.DetailedType)
            {
                case DashBoardItemDetailedType.InternalPersonalActualCosts:
                    resultViewData.Value = data.InternalPersonalActualCosts;
                    break;
                case DashBoardItemDetailedType.InternalPersonalActualCumulatedCosts:
                    resultViewData.Value = data.InternalPersonalActualCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.InternalPersonalPlannedCosts:
                    resultViewData.Value = data.InternalPersonalPlannedCosts;
                    break;
                case DashBoardItemDetailedType.InternalPersonalPlannedCumulatedCosts:
                    resultViewData.Value = data.InternalPersonalPlannedCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.RemainingInternalPersonalCosts:
                    resultViewData.Value = data.RemainingInternalPersonalCosts;
                    break;
                case DashBoardItemDetailedType.RemainingInternalPersonalPlannedCosts:
                    resultViewData.Value = data.RemainingInternalPersonalPlannedCosts;
                    break;
            }
        }
        
        protected override string GetKey()
        {
            // The key is "_LOCALIZE_|" joined to the full name of the runtime type, so it differs
            // for every indicator class.
            return "_LOCALIZE_|" + GetType().FullName;
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            // Currency matches the cost amounts this item reports.
            return DashBoardReportingUnit.Currency;
        }
    }
}
