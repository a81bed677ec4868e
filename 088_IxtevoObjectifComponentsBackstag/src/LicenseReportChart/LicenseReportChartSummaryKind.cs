/*
 * Selects how license report chart values are summarized: as the minimum, the maximum or the
 * average.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.LicenseReportChart
{
    public enum LicenseReportChartSummaryKind
    {
        Minimum,
        Maximum,
        Average
    }
}
