using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils
{
	/// <summary>
	/// Progress data for one requirement within the requirement hierarchy, linked both to parents
	/// and to children.
	/// </summary>
	public class HierarchicalRequirementProgressData
	{
		public long RequirementId { get; set; }

		public long CurrentStateId { get; set; }

		public string CurrentStateName { get; set; }

		public IEnumerable<HierarchicalRequirementProgressData> ParentRequirements { get; set; }

		public IEnumerable<HierarchicalRequirementProgressData> ChildRequirements { get; set; }

		public long PlannedValue { get; set; }

		public bool IsFixed { get; set; }

		public bool IsRealized { get; set; }

		/// <summary>
		/// ID of the parent-most activity this requirement realizes, if any.
		/// </summary>
		public long ParentActivityId { get; set; }

		/// <summary>
		/// Indicates whether the parent-most activity this requirement realizes is agile.
		/// </summary>
		public bool IsParentActivityAgile { get; set; }

		/// <summary>
		/// True if and only if the requirement itself or one of its parent requirements is realized by an agile activity.
		/// </summary>
		public bool IsParentActivityAgileRecursive
		{
			get
			{
				// Only direct parent requirements are checked, not their own parents; a null
				// parent collection counts as no agile parent.
				return this.IsParentActivityAgile || (this.ParentRequirements?.Any(cur => cur.IsParentActivityAgile) ?? false);
			}
		}
	}
}
