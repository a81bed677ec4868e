/*
 * Counts the working days between two points in time for a project, signed by direction: positive
 * when the second is later, negative when it is earlier, and zero on the same calendar day. Each
 * working day in the range counts once. Going forward, the first day counts only if its time is
 * before the working-day end, and the last only if the end time is after the working-day start;
 * going backward mirrors this.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    internal static class ProjectDurationScheduler
    {
        #region Methods

        internal static int CalculateDurationInDays(Project project, ProjectWorkingDayCalculator projectWorkingDayCalculator, DateTime firstDateTime,
                                                    DateTime secondDateTime)
        {
            if (firstDateTime.Date == secondDateTime.Date)
            {
                return 0;
            }
            int duration = 0;
            if (firstDateTime < secondDateTime)
            {
                // After the first step the loop variable is at midnight, so a middle day counts
                // whenever the working day ends after 00:00. Example with hours 08:00 to 17:00 and
                // only working days: Monday 10:00 to Wednesday 09:00 counts Monday (10:00 is
                // before 17:00), Tuesday, and Wednesday (09:00 is after 08:00), giving 3.
                for (var dateTime = firstDateTime;
                     dateTime.Date <= secondDateTime.Date;
                     dateTime = dateTime.AddDays(1).Date)
                {
                    // Days the calculator reports as non-working never count.
                    if (!projectWorkingDayCalculator.CheckIsWorkingDay(dateTime))
                    {
                        continue;
                    }
                    if (dateTime.Date < secondDateTime.Date)
                    {
                        if (dateTime.TimeOfDay < project.DefaultWorkingDayEndTime.TimeOfDay)
                        {
                            duration++;
                        }
                    }
                    else
                    {
                        if (secondDateTime.TimeOfDay > project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            duration++;
                        }
                    }
                }
            }
            else
            {
                // Only the first iteration keeps firstDateTime's time of day. Each later step moves
                // to the last moment of the previous day, so later intermediate days always pass the
                // start-time check.
                for (var dateTime = firstDateTime;
                     dateTime.Date >= secondDateTime.Date;
                     dateTime = dateTime.Date.AddTicks(-1))
                {
                    // The reverse of the forward example, Wednesday 09:00 back to Monday 10:00,
                    // gives -1 for Wednesday (09:00 is after 08:00), -1 for Tuesday, and -1 for
                    // Monday (10:00 is before 17:00), so the total is -3.
                    if (!projectWorkingDayCalculator.CheckIsWorkingDay(dateTime))
                    {
                        continue;
                    }
                    if (dateTime.Date > secondDateTime.Date)
                    {
                        if (dateTime.TimeOfDay > project.DefaultWorkingDayStartTime.TimeOfDay)
                        {
                            duration--;
                        }
                    }
                    else
                    {
                        if (secondDateTime.TimeOfDay < project.DefaultWorkingDayEndTime.TimeOfDay)
                        {
                            duration--;
                        }
                    }
                }
            }
            return duration;
        }
        #endregion
    }
}
