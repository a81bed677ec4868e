/*
 * Earned value calculation kinds; Agile is 0 and so the default, not Undefined.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum EarnedValueActivityCalculationKind
    {
        Agile,
        Classic,
        Manual,
        Undefined
    }
}
