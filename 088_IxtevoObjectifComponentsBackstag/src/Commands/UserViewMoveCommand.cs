/*
 * Moves a user to another organization picked in a select-organization dialog. GetFilters limits
 * the choices to child organizations not marked as templates. ProcessSelection ignores an empty
 * selection and the user's current organization. It then asks UserService whether a plain move is
 * possible and, if not, asks the user to confirm removal from the resource pool first.
 * MoveToOrganization runs the move operation and then removes the row from the parent
 * UsersViewModel. CanExecute limits the command to administrative mode outside demo mode.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Delete)]
    [CommandPosition(1900)]
    public class UserViewMoveCommand : SelectFromDialogAndProcessCmd<UserViewModel, SelectOrganizationDialogModel>
    {
        /// <summary>
        /// Every path returns an empty sequence; the move is done as a side effect.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(UserViewModel contextViewModel, SelectOrganizationDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
            {
                return Enumerable.Empty<ViewModel>();
            }

            // If the selected organization is the same, there is nothing to do
            if (contextViewModel.OwnerEntityId.EqualsIgnoreVersion(dialogModel.SelectedElement.EntityId))
            {
                return Enumerable.Empty<ViewModel>();
            }

            // If the user cannot simply be moved, ask for confirmation to remove it from the ResourcePool
            if (!CanMoveUserToOrg(contextViewModel, dialogModel))
            {
                // Shown only when the service reports that a plain move is not possible; declining
                // cancels the move.
                var question = GetConfirmRemoveResourcePoolUserQuestion();
                var caption = GetConfirmRemoveResourcePoolUserCaption();
                var accepted = ViewModelService.ViewService.Confirm(question, caption);
                if (!accepted)
                {
                    return Enumerable.Empty<ViewModel>();
                }
            }

            MoveToOrganization(contextViewModel, dialogModel);
            return Enumerable.Empty<ViewModel>();
        }

        public void MoveToOrganization(UserViewModel contextViewModel, SelectOrganizationDialogModel dialogModel)
        {
            // Repeats the same-organization check so a direct call is a no-op in that case.
            if (contextViewModel.OwnerEntityId.EqualsIgnoreVersion(dialogModel.SelectedElement.EntityId))
            {
                return;
            }

            // Execute move operation
            ViewModelService.ExecuteOperation(MoveUserToOrganizationModelServiceId, MoveUserToOrganizationOperationId,
                contextViewModel, dialogModel.SelectedElement, Enumerable.Empty<ViewModel>());

            // Update the UserViewModel AFTER the move operation
            var usersViewModel = (UsersViewModel) contextViewModel.ParentViewModel;
            // Runs only after ExecuteOperation returns, so a move that throws leaves the row in
            // the list; the direct cast relies on the UsersViewModel parent that CanExecute
            // requires.
            usersViewModel.RemoveItemFromUsers(contextViewModel);
        }

        protected override IEnumerable<Filter> GetFilters(UserViewModel contextViewModel)
        {
            // Negating the IsTemplateOrganization predicate keeps only child organizations that
            // are not templates.
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CollectionName = "ChildOrganizations",
                Condition = new PredicateCondition
                {
                    PredicateType = "IsTemplateOrganization",
                    Negate = true
                }
            };

            return new[] {filter};
        }

        public string GetConfirmRemoveResourcePoolUserQuestion()
        {
            var result = LocalizationService.Localize("UserViewMoveCommand_MsgBoxCaption_RemoveFromResourcePool_Question");
            return result;
        }

        public string GetConfirmRemoveResourcePoolUserCaption()
        {
            var result = LocalizationService.Localize("UserViewMoveCommand_MsgBoxCaption_RemoveFromResourcePool_Caption");
            return result;
        }

        public bool CanMoveUserToOrg(UserViewModel contextViewModel, SelectOrganizationDialogModel dialogModel)
        {
            var serviceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
            var operationId = "CanMoveUserToOrganization";
            var additionalParams = Enumerable.Empty<ViewModel>();
            // The result must be a ResultViewModel; ProcessSelection treats false as needing
            // confirmation before the move.
            var result = (ResultViewModel) ViewModelService.ExecuteOperation(serviceId, operationId, contextViewModel, dialogModel.SelectedElement, additionalParams);
            return result.BooleanResult;
        }

        private string MoveUserToOrganizationModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        private string MoveUserToOrganizationOperationId => "MoveUserToOrganization";

        public override bool CanExecute(UserViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            var usersViewModel = contextViewModel.ParentViewModel as UsersViewModel;
            
            if (usersViewModel == null)
            {
                return false;
            }

            if (!usersViewModel.IsAdministrativeMode)
            {
                return false;
            }

            // Demo mode never allows moving users, even in administrative mode.
            if (ApplicationService.ApplicationSettings.IsDemo)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// These name the backstage operation given to the base command for the selection dialog,
        /// separate from the UserService operations used for the check and the move.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService";

        protected override string OperationId => "QuerySelectOrganizationDialog";
    }
}
