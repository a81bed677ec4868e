namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// The part of a table a row's formatting is taken from. The query tables name the same parts
    /// HeaderRow, Row1 (the first of each pair of rows, the odd one) and Row2 (the even one).
    /// </summary>
    public enum TableStyleSectionType
    {
        Header,
        OddRow,
        EvenRow,
        LastRow,
        HeaderRow = Header,
        Row1 = OddRow,
        Row2 = EvenRow,
    }
}
