/*
 * Refuses every drop onto a dialog state group, so these groups never accept dragged items as a
 * drop target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public class ElementKanbanBoardStateGroupDropExtension : ViewModelDropExtension<ElementKanbanBoardDialogStateGroupViewModel>
    {
        /// <inheritdoc/>
        public override bool CanHandleDrop(ElementKanbanBoardDialogStateGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Returns false for all inputs, whatever the dragged items or position.
            return false;
        }
    }
}
