/*
 * Five dashboard layout choices, with Default as the zero value.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum LayoutType
    {
        Default = 0,
        TwoColumns = 1,
        ThreeColumns = 2,
        DefaultBig = 3,
        TwoColumnsBig = 4
    }
}
