namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// Formatting of a generated table: the header row, the alternating even and odd rows and the
    /// last row, each falling back to the general section for what it leaves unset.
    /// </summary>
    public class TableStyle
    {
        public TableStyleSection General { get; } = new TableStyleSection();

        public TableStyleSection Header { get; } = new TableStyleSection();

        public TableStyleSection EvenRow { get; } = new TableStyleSection();

        public TableStyleSection OddRow { get; } = new TableStyleSection();

        public TableStyleSection LastRow { get; } = new TableStyleSection();
    }
}
