/*
 * Base for key performance indicator dashboard items: it fixes the item kind, leaves copying
 * calculation results to derived classes, and fills a KPI view data with neutral defaults whose
 * key, reporting unit and currency come from overridable hooks.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    public abstract class DashBoardKeyPerformanceIndicatorItemBase : DashBoardItemBase
    {
        public abstract void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult,
                                                    ref DashBoardItemKPIViewData resultViewData);

        /// <summary>
        ///     Gets the DashBoardItem type. Must be overridden in derived DashBoardItems.
        /// </summary>
        /// <value>The DashBoardItem type.</value>
        public override DashBoardItemKind DashBoardItemKind => DashBoardItemKind.KeyPerformanceIndicator;

        /// <summary>
        /// Sets the default value on the view data.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="resultViewData">The result view data.</param>
        public virtual void SetDefaultValue(RiaSession session, IElement contextElement, DashBoardItemKPIViewData resultViewData)
        {
            // Defaults are a zero value with Neutral status; enum values are stored as long in the
            // view data.
            resultViewData.Value = 0;
            resultViewData.KPIStatus = (long)KeyPerformanceIndicatorStatus.Neutral;
            var reportingUnit = GetReportingUnit();
            resultViewData.ReportingUnit = (long)reportingUnit;
            // The currency is looked up only for the Currency unit, so with the default Count unit
            // ReportingUnitCurrency is left as it was.
            if (reportingUnit == DashBoardReportingUnit.Currency)
            {
                resultViewData.ReportingUnitCurrency = GetReportingUnitCurrency(session, contextElement);
            }
            resultViewData.Key = GetKey();
        }

        /// <summary>
        /// The default key is empty and the default unit is Count; derived items override these to
        /// describe their value.
        /// </summary>
        protected virtual string GetKey()
        {
            return string.Empty;
        }

        protected virtual DashBoardReportingUnit GetReportingUnit()
        {
            return DashBoardReportingUnit.Count;
        }

        /// <summary>
        /// Resolves the element's context and takes its currency unit when that context is a
        /// Project, otherwise when it is an Organization; any other context, or a null element,
        /// yields null.
        /// </summary>
        protected virtual string GetReportingUnitCurrency(RiaSession session, IElement contextElement)
        {
            if(contextElement == null) return null;

            var elementContext = contextElement.GetElementContext(session);
            if (elementContext is Project project)
            {
                return project.CurrencyUnit;
            }
            if (elementContext is Organization organization)
            {
                return organization.CurrencyUnit;
            }

            return null;
        }
    }
}
