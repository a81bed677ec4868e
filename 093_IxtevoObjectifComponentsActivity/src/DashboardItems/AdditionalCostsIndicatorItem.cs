/*
 * Exposes the additional-cost figures of an activity as a dashboard key performance indicator
 * shown in currency. The dashboard first asks which calculation to run, here
 * ActivityCostsCalculation. It then passes the result to CopyCalculationDataToItem. That method
 * reads the detailed type from the item's stored XML configuration and copies the matching figure
 * from an ActivityTreeViewData into the item's Value. The seven selectable figures come from
 * AvailableDetailedTypes, and AdditionalActualCosts is preselected.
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
    public class AdditionalCostsIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        /// <summary>
        /// This is an iterator, so each enumeration yields the seven choices afresh and in this
        /// order. Each choice has a matching case in CopyCalculationDataToItem; a type added here
        /// without a case there would never change Value.
        /// </summary>
        public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get
            {
                yield return DashBoardItemDetailedType.AdditionalActualCosts;
                yield return DashBoardItemDetailedType.AdditionalActualCumulatedCosts;
                yield return DashBoardItemDetailedType.AdditionalPlannedCosts;
                yield return DashBoardItemDetailedType.AdditionalPlannedCumulatedCosts;
                yield return DashBoardItemDetailedType.RemainingAdditionalCosts;
                yield return DashBoardItemDetailedType.RemainingAdditionalPlannedCosts;
                yield return DashBoardItemDetailedType.RemainingAdditionalPlannedCumulatedCosts;
            }
        }

        public override DashBoardItemDetailedType DefaultDetailedType
        {
            get
            {
                // This is the first entry of AvailableDetailedTypes, so the default is always a
                // type the item can fill.
                return DashBoardItemDetailedType.AdditionalActualCosts;
            }
        }

        public override Type GetDashBoardCalculation()
        {
            return typeof (ActivityCostsCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // A null result, or a result of any other type, makes the method return without
            // touching Value, so the item keeps the value it already had.
            var data = calculationResult as ActivityTreeViewData;
            if (data == null) return;
            // The configuration is parsed from the XML string on every call. Its DetailedType
            // picks the figure to copy, and a type not listed in the switch falls through with
            // Value unchanged because there is no default case.
            var config = KPIConfiguration.FromXml(resultViewData.KPIConfiguration);
            switch (config.DetailedType)
            {
                case DashBoardItemDetailedType.AdditionalActualCosts:
                    resultViewData.Value = data.AdditionalActualCosts;
                    break;
                case DashBoardItemDetailedType.AdditionalActualCumulatedCosts:
                    resultViewData.Value = data.AdditionalActualCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.AdditionalPlannedCosts:
                    resultViewData.Value = data.AdditionalPlannedCosts;
                    break;
                case DashBoardItemDetailedType.AdditionalPlannedCumulatedCosts:
                    resultViewData.Value = data.AdditionalPlannedCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.RemainingAdditionalCosts:
                    // This case reads AdditionalPlannedRemainingCosts, which is a separate
                    // property from RemainingAdditionalPlannedCosts read by the next case.
                    resultViewData.Value = data.AdditionalPlannedRemainingCosts;
                    break;
                case DashBoardItemDetailedType.RemainingAdditionalPlannedCosts:
                    resultViewData.Value = data.RemainingAdditionalPlannedCosts;
                    break;
                case DashBoardItemDetailedType.RemainingAdditionalPlannedCumulatedCosts:
                    resultViewData.Value = data.RemainingAdditionalPlannedCumulatedCosts;
                    break;
            }
        }
        
        protected override string GetKey()
        {
            // Appends the runtime type's full name, which gives "_LOCALIZE_|" followed by the
            // namespace-qualified class name. A subclass would get its own key rather than this
            // class's.
            return "_LOCALIZE_|" + GetType().FullName;
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            return DashBoardReportingUnit.Currency;
        }
    }
}
