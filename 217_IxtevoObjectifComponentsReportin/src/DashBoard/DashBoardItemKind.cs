namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Values are implicit: Chart = 0, KeyPerformanceIndicator = 1, List = 2.
    /// </summary>
    public enum DashBoardItemKind
    {
        /// <summary>
        ///     Chart item kind.
        /// </summary>
        Chart,

        /// <summary>
        ///     Key Performance Indicator item kind.
        /// </summary>
        KeyPerformanceIndicator,

        /// <summary>
        ///     List item kind.
        /// </summary>
        List
    }
}
