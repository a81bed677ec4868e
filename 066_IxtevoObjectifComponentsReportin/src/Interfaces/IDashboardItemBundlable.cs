/*
 * Exposes a dashboard item's ContextElementId, DevianceBundleElementId and calculation view model
 * as settable properties.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces
{
   public interface IDashboardItemBundlable
   {
      EntityId ContextElementId { get; set; }
      EntityId DevianceBundleElementId { get; set; }
      DashBoardCalculationViewModel Calculation { get; set; }
   }
}
