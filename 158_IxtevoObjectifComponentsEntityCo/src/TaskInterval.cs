/*
 * Intervals for scheduled tasks, from every minute to yearly, plus Once and two fixed short
 * intervals.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TaskInterval
    {
        EveryMinute,
        EveryHour,
        EveryDay,
        EveryWorkingDay,
        EveryWeek,
        EveryMonth,
        EveryQuarter,
        EveryYear,
        Once,
        OneMinutePlusOneSecond,
        FifteenMinutes
    }
}
