/*
 * Decides whether a binary file dragged in the tree view may be dropped on a target, and what
 * access a move needs.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;

  public class TreeViewBinaryFileDroppable : ViewModelDroppable<BinaryFileViewModel, ViewModel>
  {
    public override bool IsDroppableOn(BinaryFileViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Refuses a drop onto the entity that already owns the file; the ids are compared without
      // their versions.
      if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
      {
        return false;
      }

      return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
    }

    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Moving into an element group needs Write access on the dragged file; every other target
      // uses the base rule.
      if (DragDropElementExtensions.IsElementGroupTreeViewModel(targetViewModel))
      {
        return AccessKind.Write;
      }

      return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
    }
  }
}
