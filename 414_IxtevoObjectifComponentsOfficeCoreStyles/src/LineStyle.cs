namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// Line style of a table border; the Word add-in maps each value to Word's own line style.
    /// </summary>
    public enum LineStyle
    {
        None,
        Single,
        Dot,
        DashSmallGap,
        DashLargeGap,
        DashDot,
        DashDotDot,
        DashDotStroked,
        Double,
        Triple,
        ThinThickSmallGap,
        ThickThinSmallGap,
        ThinThickThinSmallGap,
        ThinThickMedGap,
        ThickThinMedGap,
        ThinThickThinMedGap,
        ThinThickLargeGap,
        ThickThinLargeGap,
        ThinThickThinLargeGap,
        SingleWavy,
        DoubleWavy,
        Emboss3D,
        Engrave3D,
        Outset,
        Inset
    }
}
