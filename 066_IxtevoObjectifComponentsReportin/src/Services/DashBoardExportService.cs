/*
 * Formats a KPI value as display text: two decimals in the "N2" group-separated format, followed
 * by a unit suffix that depends on the reporting unit. No format provider is passed, so separators
 * follow the current culture.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  public static class DashBoardExportService{
    public static string GetKPIValueAsString(DashBoardItemKPIViewModel kPIViewModel){
      return DashBoardExportService.GetKPIValueAsString(kPIViewModel.Value, kPIViewModel.ReportingUnitAsEnum, kPIViewModel.ReportingUnitCurrency);
    }

    public static string GetKPIValueAsString(
      double value,
      DashBoardReportingUnit reportingUnit,
      string reportingUnitCurrency){
      var kpiText = "";
      
      // A reporting unit without a case here returns the empty string.
      switch(reportingUnit){
        case DashBoardReportingUnit.Count:
          // Example under an English culture: 1234.5 becomes "1,234.50". The Percent case gives
          // "1,234.50 %", with a space before the sign.
          kpiText = string.Format("{0:N2}", value);
          break;
        case DashBoardReportingUnit.PersonDays:
          kpiText = string.Format("{0:N2} {1}", value, LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ShortUnit_PersonDays", true, false, false));
          break;
        case DashBoardReportingUnit.Days:
          kpiText = string.Format("{0:N2} {1}", value, LocalizationManager.Instance.LocalizeString("AgileEarnedValuePane_ShortUnit_Days", true, false, false));
          break;
        case DashBoardReportingUnit.Percent:
          kpiText = string.Format("{0:N2} {1}", value, "%");
          break;
        case DashBoardReportingUnit.Currency:
          kpiText = string.Format("{0:N2} {1}", value, reportingUnitCurrency);
          break;
      }

      return kpiText;
    }
  }
}
