/*
 * Three visibility states numbered 0 to 2; Visible is the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum VisibilityKind
    {
        Visible,
        Hidden,
        Collapsed
    }
}
