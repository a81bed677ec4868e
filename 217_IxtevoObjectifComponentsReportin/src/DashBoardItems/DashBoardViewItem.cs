using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems
{
    /// <summary>
    /// Implementation of a view item.
    /// </summary>
    public class DashBoardViewItem : DashBoardItemBase
    {
        /// <summary>
        /// The view kind is a list, so the calculation's result is passed through as the content.
        /// </summary>
        public override DashBoardItemKind DashBoardItemKind
        {
            get { return DashBoardItemKind.List; }
        }

        /// <summary>
        /// Not an override; the result object is stored by reference and nothing is copied.
        /// </summary>
        public void CopyCalculationDataToItem(RiaSession session, IElement contextElement, ViewData calculationResult, ref DashBoardItemViewViewData resultViewData)
        {
            // only the kind of outcome is known, copying result data is the resonsibility of calculation
            resultViewData.ViewContent = calculationResult;
        }

        public override Type GetDashBoardCalculation()
        {
            return typeof(DashBoardViewCalculation);
        }

        /// <summary>
        /// Does nothing, so a failed view keeps whatever content it already has.
        /// </summary>
        internal void SetDefaultValues(DashBoardItemViewViewData view)
        {
            // No additional data need to be changed in the View.
        }
    }
}
