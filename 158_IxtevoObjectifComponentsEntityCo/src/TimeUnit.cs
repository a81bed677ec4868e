/*
 * Time units ordered from Tick (0) to Year (7), followed by non-unit kinds.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeUnit
    {
		Tick,
		Second,
		Minute,
		Hour,
		Day,
		Week,
		Month,
		Year,
		None,
		InputOutput,
		MinutesPerDay,
		HoursPerDay
    }
}
