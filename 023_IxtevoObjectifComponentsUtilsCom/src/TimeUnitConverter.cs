using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    /// <summary>
    /// Maps workload units onto the TimeUnit values that TickCalculator scales in the same way.
    /// </summary>
    public static class TimeUnitConverter
    {
        /// <summary>
        /// Converts the isWorkloadUnit to an equivalent isTimeUnit
        /// </summary>
        /// <param name="workloadUnit"></param>
        /// <returns></returns>
        public static TimeUnit ConvertIsWorkloadUnitInTimeUnit(WorkloadUnit workloadUnit)
        {
            // An unknown workload unit falls through the switch and stays Ticks instead of
            // throwing, so the value would be read as raw ticks.
            TimeUnit timeUnit = TimeUnit.Ticks;

            switch (workloadUnit)
            {
                    case WorkloadUnit.Hours :        
                        timeUnit = TimeUnit.Hours;
                        break;
                    case WorkloadUnit.Days  :
                        timeUnit = TimeUnit.Days;
                        break;
                    case WorkloadUnit.Weeks  :
                        // Weeks map to WorkDays because both are scaled by WORK_DAYS_PER_WEEK in
                        // TickCalculator.
                        timeUnit = TimeUnit.WorkDays;
                        break;
                    case WorkloadUnit.Months :        
                        timeUnit = TimeUnit.WorkMonths;
                        break;
                    case WorkloadUnit.Years  :
                    timeUnit = TimeUnit.WorkYears;
                        break;    
            }

            return timeUnit;
        }
    }
}
