/*
 * Removes the currently selected user from the resource pool dialog; it requires no access right.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ResourcePoolDialogRemoveUserCommand : ViewModelCommand<ResourcePoolDialogModel>
    {
        public override void Execute(ResourcePoolDialogModel contextViewModel, object contextView)
        {
            // With no user selected, the command does nothing.
            var resourcePoolUser = contextViewModel.SelectedResourcePooluser;
            if (resourcePoolUser != null)
            {
                contextViewModel.RemoveItemFromResourcePoolUsers(resourcePoolUser);
            }
        }
    }
}
