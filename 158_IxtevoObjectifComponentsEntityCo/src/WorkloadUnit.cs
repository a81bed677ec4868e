/*
 * Workload units; ManDays is 0, the default, and Second comes last, after Undefined.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum WorkloadUnit
    {
		ManDays,
		ManWeeks,
		ManMonths,
		ManYears,
		ManHours,
		Minutes,
		Time,
		Undefined,
		Second
    }
}
