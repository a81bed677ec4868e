namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Stretch is 4, not 3, so it does not follow Center by implicit numbering.
    /// </summary>
    public enum HorizontalAlignmentKind
    {
        Left,
        Right,
        Center,
        Stretch = 4
    }
}
