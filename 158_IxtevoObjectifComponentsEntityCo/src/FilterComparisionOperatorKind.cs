/*
 * Comparison operators for a filter condition; GREATER is 0, the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FilterComparisionOperatorKind
    {
        GREATER,
        EQUAL,
        LESS,
        GREATER_OR_EQUAL,
        LESS_OR_EQUAL,
    }
}
