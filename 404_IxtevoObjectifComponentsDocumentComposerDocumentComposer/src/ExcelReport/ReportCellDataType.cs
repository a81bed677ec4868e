namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport
{
    /// <summary>
    /// The kind of data in a report column, which decides how a cell is written. The callers name
    /// the same kinds in two spellings (e.g. String and STRING); both stand here, with one value.
    /// </summary>
    public enum ReportCellDataType
    {
        Object = 0,
        String = 1,
        STRING = String,
        LOCALIZABLE_STRING = 2,
        Text = 3,
        TEXT = Text,
        RichText = 4,
        Boolean = 5,
        BOOLEAN = Boolean,
        Numeral = 6,
        INTEGER = Numeral,
        NumeralWithDecimal = 7,
        NUMBER = NumeralWithDecimal,
        MoneyAmount = 8,
        DateTime = 9,
        TimeSpan = 10,
        Image = 11,
        EmbeddedImage = 12,
        ICON = 13,
        State = 14,
        ColoredCategory = 15,
        Hyperlink = 16
    }
}
