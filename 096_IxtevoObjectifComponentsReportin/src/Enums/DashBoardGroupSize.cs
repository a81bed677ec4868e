/*
 * Four item size levels for dashboard groups, numbered 0 to 3.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardGroupSize
    {
        SmallItems = 0,
        MediumItems = 1,
        LargeItems = 2,
        VeryLargeItems = 3
    }
}
