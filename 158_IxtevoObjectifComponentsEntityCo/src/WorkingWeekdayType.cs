/*
 * Whether a working weekday belongs to an availability or a calendar.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkingWeekdayType
    {
        AvailabilityWorkingWeekday,
        CalendarWorkingWeekday
    }
}
