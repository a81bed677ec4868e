namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Stretch is 4, not 3, so it does not follow Center by implicit numbering; 3 is Undefined,
    /// which the shared size groups match loosely with Stretch.
    /// </summary>
    public enum HorizontalAlignmentKind
    {
        Left,
        Right,
        Center,
        Undefined = 3,
        Stretch = 4
    }
}
