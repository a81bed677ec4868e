/*
 * Handles drops onto a source file by passing every remaining dragged view model to a package
 * drag-and-drop service operation, and then marking all of them as handled.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

/// <summary>
/// This class allows adding the files on a sourcefile.
/// </summary>
public class SourceFileDropExtension : ViewModelDropExtension<SourceFileViewModel>
{
    /// <summary>
    /// Accepts every drop, whatever the position, drop type or dragged items, even when the target
    /// is null.
    /// </summary>
    public override bool CanHandleDrop(SourceFileViewModel? targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
        return true;
    }

    public override void DropOn(SourceFileViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
        // The service and operation are named by strings, and dropType is not passed on, so moves
        // and copies are handled alike.
        ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.PackageComponent.PackageServices.PackageDragDropService", "AddNewItemToSourceFile", targetViewModel, remainingDragViewModels, new List<ViewModel>(), false, null);
        // Emptying the list passed by reference leaves no dragged item for any later handler.
        remainingDragViewModels.Clear();
    }
}
