/*
 * Named display formats for numeric values; Default has value zero.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Selectors
{
    public enum NumberStyle
    {
        Default,
        N2Right,
        P2Right,
        DurationFromTicks,
        NumberWithUnitRight,
    }
}
