/*
 * Contract for recording changed predecessor items, optionally limited to modified ones.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.GanttViewHandlers
{
	public interface IPredecessorItemChangedHandler
	{
		bool OnlyRegisterChangesForModifiedPredecessorItem
		{
			get;
			set;
		}

		void RegisterModifiedPredecessorItem(CustomizedPredecessorItem predecessorItem);
	}
}
