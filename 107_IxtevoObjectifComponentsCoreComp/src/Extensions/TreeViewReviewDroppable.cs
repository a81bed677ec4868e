/*
 * Drop rule for review view models dragged onto any view model: IsDroppableOn reports every such
 * drop as not droppable.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
	public class TreeViewReviewDroppable : ViewModelDroppable<ReviewViewModel, ViewModel>
	{
		public override bool IsDroppableOn(ReviewViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			return false;
		}
	}
}
