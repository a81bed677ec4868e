/*
 * Label placement choices; None comes last, so it is 4, not 0, and the default is Top.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum LabelLocationKind
    {
        Top,
        Bottom,
        Left,
        Right,
        None
    }
}
