/*
 * Four availability kinds for a dashboard item, with All as the zero default.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardItemAvailabilityKind
    {
        All = 0,
        Project = 1,
        Organization = 2,
        SingleSelection = 3
    }
}
