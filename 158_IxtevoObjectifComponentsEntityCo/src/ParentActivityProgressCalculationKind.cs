/*
 * Whether a parent activity's progress is set manually or calculated.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ParentActivityProgressCalculationKind
    {
        Manually,
        Calculated
    }
}
