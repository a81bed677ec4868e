namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants
{
    /// <summary>
    /// Spacing of the points of a report chart over time, as ReportDateUtil.GetReportDataPoints
    /// steps through them: one point a day, or one at the end of each week, month or year. Chart
    /// instances keep it as a number.
    /// </summary>
    public enum DataPointInterval
    {
        Continuous,
        WeekInterval,
        MonthInterval,
        YearInterval
    }
}
