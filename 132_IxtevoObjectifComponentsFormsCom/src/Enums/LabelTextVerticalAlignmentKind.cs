/*
 * Vertical label text alignment; Center comes first, so it is the default 0.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum LabelTextVerticalAlignmentKind
    {
        Center,
        Top,
        Bottom
    }
}
