/*
 * Decides where a dragged directory product view model may be dropped and what rights a copy
 * needs. Drops above or below a node accept only a DirectoryProductViewModel and leave the
 * position test to PackageDropWithPositionHelper. Drops onto a node need a DirectoryProduct drag
 * entity, allow only Copy onto its current owner or parent, and accept element group tree nodes,
 * directory products or packages as targets. For element group targets a copy demands Delete
 * access on the dragged item and the base scope check; other targets need a drag entity id and the
 * right to create file products.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
  public class DirectoryProductDroppable : ViewModelDroppable<ViewModel, ViewModel>
  {
    public override bool IsCopyAllowed => true;

    public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return dragViewModel is DirectoryProductViewModel
              && PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);
    }

    public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      return dragViewModel is DirectoryProductViewModel
             && PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);
    }


    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // A drag without an entity id, or whose entity type is not DirectoryProduct, is refused
      // before any target is looked at.
      if (dragViewModel.EntityId == null
          || dragViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")
      {
        return false;
      }

      // Dropping onto the item's current owner (version ignored) or its visual parent is refused
      // unless it is a Copy; a Copy goes on to the target checks below.
      if ((dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
          || dragViewModel.ParentViewModel == targetViewModel)
      {
        if (dropType != DragDropType.Copy)
        {
          return false;
        }
      }
      
      // Element group tree nodes accept the drop whatever their entity id, so this test must come
      // before the type test, which returns false for a target without an id.
      if (targetViewModel.IsElementGroupTreeViewModel())
      {
        return true;
      }

      return IsValidTargetForDirectoryProduct(targetViewModel);
    }

    /// <summary>
    /// True only for a target with an entity id whose type is DirectoryProduct or IPackage; a null
    /// id gives false.
    /// </summary>
    private static bool IsValidTargetForDirectoryProduct(ViewModel targetViewModel)
    {
      return targetViewModel.EntityId != null &&
             (targetViewModel.EntityId.EntityTypeId ==
              "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
              || targetViewModel.EntityId.EntityTypeId ==
              "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
    }

    /// <summary>
    /// Copying onto an element group tree node asks for Delete access on the dragged item instead
    /// of the base requirement; other targets keep the base rule.
    /// </summary>
    public override AccessKind GetRequiredDragViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      if (targetViewModel.IsElementGroupTreeViewModel())
      {
        return AccessKind.Delete;
      }

      return base.GetRequiredDragViewModelAccessKindForCopy(dragViewModel, targetViewModel, dropType);
    }

    /// <summary>
    /// Element group targets keep the base scope check; any other target needs a drag entity id and
    /// the functional scope right to create file products.
    /// </summary>
    public override bool HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
    {
      if (castedTargetViewModel.IsElementGroupTreeViewModel())
      {
        return base.HasTargetViewModelFunctionalScopeRightForCopy(dragViewModel, castedTargetViewModel, dropType);
      }

      return dragViewModel.EntityId != null &&
             DragDropElementExtensions.HasFunctionScopeRightToCreateFileProduct();
    }
  }
}
