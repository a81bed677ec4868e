/*
 * Kinds of calendar, from user calendars to project and resource-pool calendars.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum CalendarType
    {
        UserCalendar,
        ProjectUserCalendar,
        ResourcePoolUserCalendar,
        ProjectCalendar,
        Calendar
    }
}
