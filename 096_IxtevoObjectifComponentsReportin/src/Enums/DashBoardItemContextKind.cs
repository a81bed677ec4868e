/*
 * Two context kinds; Project is 0 and therefore the default value.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardItemContextKind
    {
        Project = 0,
        Element = 1
    }
}
