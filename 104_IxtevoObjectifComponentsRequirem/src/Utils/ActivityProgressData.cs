/*
 * Holds progress figures for one activity, linking to its parent activity's data to form an upward
 * chain.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils
{
	public class ActivityProgressData
	{
		public long ActivityId { get; set; }

		public bool IsAgile { get; set; }

		public long PercentageComplete { get; set; }

		public long TotalWorkload { get; set; }

		public ActivityProgressData ParentActivity { get; set; }
	}
}
