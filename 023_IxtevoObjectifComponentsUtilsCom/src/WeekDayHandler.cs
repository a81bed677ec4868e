/*
 * Translates the framework's DayOfWeek of a date into the application's Weekday enum by name, with
 * one case per day.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    public static class WeekDayHandler
    {
        public static Weekday GetWeekday(DateTime date)
        {
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday:    return Weekday.Monday; 
                case DayOfWeek.Tuesday:   return Weekday.Tuesday; 
                case DayOfWeek.Wednesday: return Weekday.Wednesday; 
                case DayOfWeek.Thursday:  return Weekday.Thursday; 
                case DayOfWeek.Friday:    return Weekday.Friday;
                case DayOfWeek.Saturday:  return Weekday.Saturday;
                case DayOfWeek.Sunday:    return Weekday.Sunday; 
                // All seven DayOfWeek values are handled above, so this branch is reached only for
                // a value outside that enum's defined range.
                default: return Weekday.Sunday;
            }
        }
    }
}
