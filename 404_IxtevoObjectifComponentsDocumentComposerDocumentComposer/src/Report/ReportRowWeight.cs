namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>Font weight of a report row.</summary>
    public enum ReportRowWeight
    {
        Normal,
        Bold
    }
}
