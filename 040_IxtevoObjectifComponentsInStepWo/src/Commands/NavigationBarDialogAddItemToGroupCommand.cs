/*
 * Decides whether the selected available item may be added to the selected view group of the
 * navigation bar dialog, and adds it as a new reference item at the end of that group. CanExecute
 * uses different permission rules depending on whether a project is active. Execute checks only
 * that both selections exist, then creates, caches, links and positions the item.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(position: 300)]
    public class NavigationBarDialogAddItemToGroupCommand : ViewModelCommand<NavigationBarDialogModel>
    {
        public override bool CanExecute(NavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel is null)
            {
                return false;
            }

            if (contextViewModel.SelectedAvailableItem is null
                || contextViewModel.SelectedViewGroup is null)
            {
                return false;
            }

            // Without an active project the entity type check at the end is never reached, so any
            // selected item passes as long as the group's privacy, the admin flag and write access
            // allow it.
            if (WorkspaceService.GetActiveProject() is null)
            {
                if (!contextViewModel.SelectedViewGroup.IsPrivate && !contextViewModel.IsAdmin)
                {
                    return false;
                }

                return contextViewModel.SelectedViewGroup.HasWriteAccessKind;
            }

            // Private groups skip the member creation right check and go straight to the type
            // check below.
            if (!contextViewModel.SelectedViewGroup.IsPrivate
                && !contextViewModel.SelectedViewGroup.CanCreateMember("ViewGroupReferenceItem"))
            {
                return false;
            }

            // The item passes only if its entity type id is in the list of valid navigation bar
            // types.
            return NavigationBarTypes.GetValidNavigationBarTypes()
                .Contains(contextViewModel.SelectedAvailableItem.EntityId.EntityTypeId);
        }

        public override void Execute(NavigationBarDialogModel contextViewModel, object contextView)
        {
            // Execute does not repeat the access checks from CanExecute and relies on the command
            // only being run when CanExecute returned true.
            if (contextViewModel.SelectedAvailableItem is null
                || contextViewModel.SelectedViewGroup is null)
            {
                return;
            }

            var item = contextViewModel.SelectedViewGroup.CreateItemInChildViewGroupReferenceItems();

            ViewModelCache.CacheViewModel(item);
            item.SetReferencedElement(contextViewModel.SelectedAvailableItem);

            // A group with no view model sub-elements gives the new item position 0. Otherwise it
            // gets one past the largest existing position, so positions 0, 2 and 5 give 6.
            if (!contextViewModel.SelectedViewGroup.SubElements.OfType<ViewModel>().Any())
            {
                item.Position = 0;

                return;
            }

            item.Position = contextViewModel.SelectedViewGroup.SubElements.OfType<ViewModel>()
                                .Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm))
                            + 1;
        }
    }
}
