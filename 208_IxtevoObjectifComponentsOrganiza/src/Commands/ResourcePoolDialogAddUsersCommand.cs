/*
 * Adds users to a resource-pool dialog from a user selection dialog. The pool's current users are
 * passed as input when the selection dialog is queried. ProcessSelection adds each selected user
 * who is not yet in the pool, with availability set to 100.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Describes the ResourcePoolAddUsersCommand of the ResourcePoolDialog.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ResourcePoolDialogAddUsersCommand : SelectFromDialogAndProcessCmd<ResourcePoolDialogModel, SelectUsersDialogModel>
    {
        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(ResourcePoolDialogModel contextViewModel, SelectUsersDialogModel dialogModel)
        {
            // Selected elements that are not UserViewModel instances are ignored.
            foreach (UserViewModel userView in dialogModel.SelectedElements.OfType<UserViewModel>())
            {
                // A user already in the pool is skipped. EqualsIgnoreVersion matches on the entity
                // even when the stored versions differ.
                if (!contextViewModel.ResourcePoolUsers.Any(rpu => rpu.UserId.EqualsIgnoreVersion(userView.EntityId)))
                {
                    var rpUser = new ResourcePoolDialogResourcePoolUserViewModel();
                    // The new pool user is tied to this pool's EntityId and to the dialog model.
                    rpUser.InitNew(contextViewModel.EntityId, contextViewModel);
                    rpUser.Init(userView.DatabaseUserId, userView.EntityId, userView.Name);
                    // Every newly added user starts with a relative availability of 100.
                    rpUser.RelativeAvailability = 100;
                    contextViewModel.AddResourcePoolUser(rpUser);
                }
            }

            // New users are added directly to the dialog model, so nothing is returned.
            return null;
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ResourcePoolDialogModel contextViewModel) => contextViewModel.ResourcePoolUsers;

        /// <inheritdoc />
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.ResourcePoolDialogService";

        /// <inheritdoc />
        protected override string OperationId { get; } = "QuerySelectUsersDialog";
    }
}
