namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants
{
    /// <summary>
    /// Unit of a report date given relative to another date ("count units before or after").
    /// Chart instances keep it as a number next to the count.
    /// </summary>
    public enum RelativeIntervalTimeUnit
    {
        Day,
        Week,
        Month,
        Year
    }
}
