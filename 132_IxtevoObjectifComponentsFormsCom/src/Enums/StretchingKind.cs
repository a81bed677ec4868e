/*
 * Stretching modes; Both is set to 4, so 3 has no name.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum StretchingKind
    {
        None,
        Horizontal,
        Vertical,
        Both = 4
    }
}
