/*
 * Two orientations; Horizontal is 0 and thus the default value.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum OrientationKind
    {
        Horizontal,
        Vertical
    }
}
