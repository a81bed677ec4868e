/*
 * Modes for calculating an activity; UseProjectDefault is 0 and so the default value.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityCalculationMode
    {
        UseProjectDefault,
        FixedResources,
        FixedDuration,
        FixedWorkload,
        Fixed,
        Modifiable,
        ScheduleDates,
        User
    }
}
