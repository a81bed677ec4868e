/*
 * Weekdays numbered from Monday (0) to Sunday (6), unlike System.DayOfWeek, where Sunday is 0,
 * plus Undefined (7).
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum Weekday
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
        Undefined
    }
}
