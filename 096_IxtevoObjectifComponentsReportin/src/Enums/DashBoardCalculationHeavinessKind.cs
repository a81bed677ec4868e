/*
 * Five ordered calculation weight levels, from Lightest at 0 up to Heaviest at 4.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardCalculationHeavinessKind
    {
        Lightest = 0,
        Light = 1,
        Normal = 2,
        Heavy = 3,
        Heaviest = 4
    }
}
