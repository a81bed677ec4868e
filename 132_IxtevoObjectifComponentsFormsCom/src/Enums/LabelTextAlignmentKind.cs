/*
 * Horizontal label text alignment; the default value 0 is Left.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum LabelTextAlignmentKind
    {
        Left,
        Center,
        Right
    }
}
