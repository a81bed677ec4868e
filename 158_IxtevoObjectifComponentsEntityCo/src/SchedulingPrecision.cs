/*
 * Scheduling precision: by day, by tick, by availability, or by month.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum SchedulingPrecision
    {
        DayPrecision,
        TickPrecision,
        Availability,
        Month
    }
}
