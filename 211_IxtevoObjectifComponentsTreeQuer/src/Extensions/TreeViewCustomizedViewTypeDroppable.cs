/*
 * Decides whether a dragged customized view type may be dropped on a target: the drop is refused
 * onto the view's owner and allowed only on the two listed package view models; the drop type does
 * not change the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
    public class TreeViewCustomizedViewTypeDroppable : ViewModelDroppable<CustomizedViewTypeViewModel, ViewModel>
    {
        public override bool IsDroppableOn(CustomizedViewTypeViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A null OwnerEntityId skips this check; EqualsIgnoreVersion means a different version
            // of the owning entity still counts as the owner.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            if (!IsValidPackageViewModel(targetViewModel))
            {
                return false;
            }

            return true;
        }

        private bool IsValidPackageViewModel(ViewModel targetViewModel)
        {
            List<string> validPackageViewModels = new List<string>() {
                "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.OrgPackageViewModel",
                "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel"
            };

            // Matching is by exact full type name, so subclasses of these view models are refused.
            return validPackageViewModels.Contains(targetViewModel.GetType().FullName);
        }

        private static bool IsParentViewModelOfViewModel(ViewModel parentViewModel, ViewModel viewModel)
        {
            return parentViewModel.TryGetChildViewModel(viewModel.EntityId, out ViewModel _, true);
        }
    }
}
