namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants
{
    /// <summary>
    /// How a report's start or end date is found: from the data itself, as a date the user set,
    /// or relative to the other date.
    /// </summary>
    public enum ReportDateKind
    {
        Automatic,
        Custom,
        RelativeInterval
    }
}
