/*
 * Four schedule states for a key performance indicator, with Neutral as zero.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum KeyPerformanceIndicatorStatus
    {
        Neutral = 0,
        AheadOfSchedule = 1,
        BehindOfSchedule = 2,
        InSchedule = 3
    }
}
