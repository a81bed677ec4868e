/*
 * Four bookmark kinds; None is 3 rather than the zero default.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum PowerPointBookmarkKind
    {
        TextProperty = 0,
        Table = 1,
        Image = 2,
        None = 3
    }
}
