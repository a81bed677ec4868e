/*
 * Exposes a dashboard item's settable status and error message. It also exposes three read-only
 * callbacks that take the item, used after save-and-new, before calculation and after calculation.
 */
using System;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces
{
   public interface IDashboardItemStatus
   {
      DashBoardItemStatus ItemStatus { get; set; }
      string ErrorMessage { get; set; }

      Action<IDashboardItemStatus> AfterSaveAndNewAction { get; }
      Action<IDashboardItemStatus> BeforeCalculationAction { get; }
      Action<IDashboardItemStatus> AfterCalculationAction { get; }
   }
}
