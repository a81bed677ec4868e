/*
 * Earned value from the percentage done, or from a fixed 0/100, 25/75 or 50/50 split.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum EarnedValueCalculationMode
    {
        ActivityPercentageDone,
        FixedPercentageDone_0_100,
        FixedPercentageDone_25_75,
        FixedPercentageDone_50_50
    }
}
