/*
 * Adds the item selected in the available list to the selected navigation bar group as a new
 * reference entry, placed after the group's last entry. CanExecute requires both selections, lets
 * only administrators add to public groups, and accepts only entity types listed by
 * NavigationBarTypes.GetValidNavigationBarTypes.
 */
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationNavigationBarDialogAddItemToGroupCommand : ViewModelCommand<OrganizationNavigationBarDialogModel>
    {
        public override bool CanExecute(OrganizationNavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;
            if (contextViewModel.SelectedAvailableItem == null || contextViewModel.SelectedViewGroup == null)
                return false;
            // A non-administrator may add items only to private groups.
            if (!contextViewModel.SelectedViewGroup.IsPrivate && !contextViewModel.IsAdmin)
                return false;

            var validTypes = NavigationBarTypes.GetValidNavigationBarTypes();
            return validTypes.Contains(contextViewModel.SelectedAvailableItem.EntityId.EntityTypeId);
        }

        public override void Execute(OrganizationNavigationBarDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedAvailableItem == null || contextViewModel.SelectedViewGroup == null)
                return;

            var newRefernce = contextViewModel.SelectedViewGroup.CreateItemInChildViewGroupReferenceItems(true);
            ViewModelCache.CacheViewModel(newRefernce);
            // The new reference is cached first and then pointed at the selected available item.
            newRefernce.SetReferencedElement(contextViewModel.SelectedAvailableItem);

            // The position is one above the highest position among existing entries, e.g. entries
            // at 0, 2 and 4 give 5; a group with no entries starts at 0.
            if (!contextViewModel.SelectedViewGroup.SubElements.OfType<ViewModel>().Any())
            {
                newRefernce.Position = 0;
            }
            else
            {
                newRefernce.Position = contextViewModel.SelectedViewGroup.SubElements.OfType<ViewModel>().Max(vm => vm.GetViewGroupItemPosition()) + 1;
            }
        }
    }
}
