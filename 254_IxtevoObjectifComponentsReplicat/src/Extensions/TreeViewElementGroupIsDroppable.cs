/*
 * Allows an element group to be dragged onto an element group tree view model or a system package
 * view model, and requires Create access for moves into the tree.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions
{
   public class TreeViewElementGroupIsDroppable : ViewModelDroppable<ElementGroupViewModel, ViewModel>
   {
      private const string PackageViewTypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";

      public override bool IsDroppableOn(ElementGroupViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
      {
         // A group cannot be dropped onto the entity that already owns it; the comparison ignores
         // version. When the group has no owner id, this check is skipped.
         if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
         {
            return false;
         }
         // The package target is recognized by the full view model type name stored in
         // PackageViewTypeName.
         return (targetViewModel.IsElementGroupTreeViewModel() ||
                 targetViewModel.IsViewModel(PackageViewTypeName));
      }

      public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
      {
         // Only the tree target raises the requirement to Create; a package target keeps the base
         // class rule.
         if (targetViewModel.IsElementGroupTreeViewModel())
         {
            return AccessKind.Create;
         }
         return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
      }
   }
}
