using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
	/// <summary>
	/// Blocks drops onto state groups of the Kanban board dialog.
	/// </summary>
	public class KanbanBardStateGroupDropExtension : ViewModelDropExtension<KanbanBoardDialogStateGroupViewModel>
	{
		/// <summary>
		/// Always false, whatever is dragged or where, so no drop is ever handled on a state group.
		/// </summary>
		public override bool CanHandleDrop(KanbanBoardDialogStateGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
		{
			// Die Activities dürfen hier nicht verschoben werden, da sonst der Status direkt geändert
			//	wird ohne sich davor erweiterte Informationen über die neuen Wert vom Benutzer einzuholen.
			return false;
		}
	}
}
