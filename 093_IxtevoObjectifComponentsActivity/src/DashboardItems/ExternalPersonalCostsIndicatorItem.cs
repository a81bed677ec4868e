/*
 * Turns the external personnel cost figures of an activity into a dashboard key performance
 * indicator measured in currency. The dashboard runs ActivityCostsCalculation, whose result is
 * expected to be an ActivityTreeViewData. CopyCalculationDataToItem then reads the detailed type
 * from the item's XML configuration and copies the matching figure into Value. Six figures can be
 * chosen: actual and planned costs, each plain or cumulated, plus two remaining-cost figures.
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
    public class ExternalPersonalCostsIndicatorItem : DashBoardKeyPerformanceIndicatorItemBase
    {
        /// <summary>
        /// Yields the six choices in this order, and the switch below has one case for each. The
        /// list has no cumulated remaining figure, unlike the additional-cost indicator.
        /// </summary>
        public override IEnumerable<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get
            {
                yield return DashBoardItemDetailedType.ExternalPersonalActualCosts;
                yield return DashBoardItemDetailedType.ExternalPersonalActualCumulatedCosts;
                yield return DashBoardItemDetailedType.ExternalPersonalPlannedCosts;
                yield return DashBoardItemDetailedType.ExternalPersonalPlannedCumulatedCosts;
                yield return DashBoardItemDetailedType.RemainingExternalPersonalCosts;
                yield return DashBoardItemDetailedType.RemainingExternalPersonalPlannedCosts;
            }
        }

        public override DashBoardItemDetailedType DefaultDetailedType
        {
            get
            {
                // This is the first listed type, so a newly created indicator shows actual
                // external personnel costs.
                return DashBoardItemDetailedType.ExternalPersonalActualCosts;
            }
        }

        public override Type GetDashBoardCalculation()
        {
            return typeof(ActivityCostsCalculation);
        }

        public override void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemKPIViewData resultViewData)
        {
            // Any other result type, or null, returns early and leaves Value as it was.
            var data = calculationResult as ActivityTreeViewData;
            if (data == null) return;
            // The configuration is parsed from XML on each call. A detailed type outside the six
            // cases leaves Value unchanged, since the switch has no default.
            var config = KPIConfiguration.FromXml(resultViewData.KPIConfiguration);
            switch (config.DetailedType)
            {
                case DashBoardItemDetailedType.ExternalPersonalActualCosts:
                    resultViewData.Value = data.ExternalPersonalActualCosts;
                    break;
                case DashBoardItemDetailedType.ExternalPersonalActualCumulatedCosts:
                    resultViewData.Value = data.ExternalPersonalActualCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.ExternalPersonalPlannedCosts:
                    resultViewData.Value = data.ExternalPersonalPlannedCosts;
                    break;
                case DashBoardItemDetailedType.ExternalPersonalPlannedCumulatedCosts:
                    resultViewData.Value = data.ExternalPersonalPlannedCumulatedCosts;
                    break;
                case DashBoardItemDetailedType.RemainingExternalPersonalCosts:
                    resultViewData.Value = data.RemainingExternalPersonalCosts;
                    break;
                case DashBoardItemDetailedType.RemainingExternalPersonalPlannedCosts:
                    resultViewData.Value = data.RemainingExternalPersonalPlannedCosts;
                    break;
            }
        }
        
        protected override string GetKey()
        {
            // Gives, for example,
            // "_LOCALIZE_|Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ExternalPersonalCostsIndicatorItem",
            // because GetType returns the runtime class.
            return "_LOCALIZE_|" + GetType().FullName;
        }

        protected override DashBoardReportingUnit GetReportingUnit()
        {
            // The unit is Currency, which fits the cost amounts copied into Value.
            return DashBoardReportingUnit.Currency;
        }
    }
}
