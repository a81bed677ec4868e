/*
 * Handles drops onto a value-stream dialog backlog view within the drag-and-drop extension
 * framework: it claims every drop on that target and reports the confirmation step as disabled, so
 * no confirmation is enabled for these drops.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  public class CreateValueStreamsDialogDropExtension : ViewModelDropExtension<CreateValueStreamsDialogBacklogViewViewModel>
  {
    public override bool CanHandleDrop(CreateValueStreamsDialogBacklogViewViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      // Returns true whatever the dragged items, position or drop type are.
      return true;
    }

    public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      return false;
    }
  }
}
