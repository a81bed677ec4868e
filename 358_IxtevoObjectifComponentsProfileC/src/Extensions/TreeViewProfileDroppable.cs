/*
 * Decides whether a dragged SystemProfileViewModel may be dropped on a target view model. A drop
 * on the profile's current owner is refused, comparing ids while ignoring version. Any other
 * target is checked by CanExecuteMoveOnPackageOrElementGroup. Moving onto an element group tree
 * requires write access on the dragged model, and all other targets use the base rule.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Extensions
{
  public class TreeViewProfileDroppable : ViewModelDroppable<SystemProfileViewModel, ViewModel>
  {
    public override bool IsDroppableOn(SystemProfileViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // A null owner skips this check and goes straight to the move test.
      if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
        return false;

      return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
    }

    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // Element group targets need write access; every other target keeps the base requirement.
      if (targetViewModel.IsElementGroupTreeViewModel())
        return AccessKind.Write;

      return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
    }
  }
}
