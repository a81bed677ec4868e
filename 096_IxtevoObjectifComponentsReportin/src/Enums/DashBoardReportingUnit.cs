/*
 * Six unit kinds for reporting values, with Count as the zero default.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardReportingUnit
    {
        Count = 0,
        PersonDays = 1,
        Days = 2,
        Percent = 3,
        Currency = 4,
        DefaultUnit = 5
    }
}
