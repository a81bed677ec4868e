/*
 * Two sources of variations; AssignedVariations is 0 and thus the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum FormControlVariationsSourceType
    {
        AssignedVariations,
        ConsumedVariations,
    }
}
