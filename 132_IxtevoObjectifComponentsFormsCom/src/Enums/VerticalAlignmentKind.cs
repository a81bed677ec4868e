/*
 * Vertical alignment; Stretch is 4, as in HorizontalAlignmentKind, and 3 has no name.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum VerticalAlignmentKind
    {
        Top,
        Bottom,
        Center,
        Stretch = 4
    }
}
