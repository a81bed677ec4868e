namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// The point of a label that is pinned to its position on the edge. The routers read the
    /// anchor to shift the label by its own size (see CommonLabelUtilities.GetLabelOffsetFactors);
    /// the short names are the same points as the centred ones.
    /// </summary>
    public enum LabelAnchorKind
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterRight,
        BottomRight,
        BottomCenter,
        BottomLeft,
        LeftCenter,

        Top = TopCenter,
        Right = CenterRight,
        Bottom = BottomCenter,
        Left = LeftCenter,
    }
}
