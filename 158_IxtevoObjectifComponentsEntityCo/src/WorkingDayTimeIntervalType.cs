/*
 * Kinds of working time interval, with explicit values 0 to 2.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkingDayTimeIntervalType
    {
        WorkingWeekdayTimeInterval = 0,
        WorkingDayTimeInterval = 1,
        RegularTimeInterval = 2
    }
}
