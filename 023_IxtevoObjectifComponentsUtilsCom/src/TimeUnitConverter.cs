/*
 * Maps each workload unit to the time unit that TickCalculator converts with the same factor, so
 * the result can be passed to its TimeUnit overloads.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    public static class TimeUnitConverter
    {
        /// <summary>
        /// Converts the isWorkloadUnit to an equivalent isTimeUnit
        /// </summary>
        /// <param name="workloadUnit"></param>
        /// <returns></returns>
        public static TimeUnit ConvertIsWorkloadUnitInTimeUnit(WorkloadUnit workloadUnit)
        {
            // Tick is the fallback for any workload value not matched below, so an unknown unit
            // yields Tick rather than an exception.
            TimeUnit timeUnit = TimeUnit.Tick;

            switch (workloadUnit)
            {
                    case WorkloadUnit.ManHours :        
                        timeUnit = TimeUnit.Hour;
                        break;
                    case WorkloadUnit.ManDays  :
                        timeUnit = TimeUnit.Day;
                        break;
                    case WorkloadUnit.ManWeeks  :
                        timeUnit = TimeUnit.Week;
                        break;
                    case WorkloadUnit.ManMonths :        
                        timeUnit = TimeUnit.Month;
                        break;
                    case WorkloadUnit.ManYears  :
                    timeUnit = TimeUnit.Year;
                        break;    
            }

            return timeUnit;
        }
    }
}
