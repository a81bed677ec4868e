namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport
{
    /// <summary>The number format of a report column's cells; the callers name some formats in two spellings.</summary>
    public enum ReportCellStyleFormat
    {
        Default = 0,
        DEFAULT = Default,
        Text = 1,
        Date = 2,
        DateTime = 3,
        DATETIME_CELL = DateTime,
        Time = 4,
        TimeSpan = 5,
        DECIMAL_2_CELL = 6
    }
}
