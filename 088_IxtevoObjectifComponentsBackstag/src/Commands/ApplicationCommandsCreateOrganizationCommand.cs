/*
 * Opens the create-organization dialog in the backstage area from the application view model.
 * Execute asks the create-organization service for a dialog model, checks that it allows creation,
 * preselects an organization in its tree and only then shows it as backstage content. IsVisible
 * shows the command only to an active database or organization administrator.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// The context view model type is named here by its full type name as a string.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel")]
    [CommandPosition(100), CommandRequiredAccessRight(AccessKind.All)]
    public class ApplicationCommandsCreateOrganizationCommand :
        ProceedToNextViewCmd<ViewModel, CreateOrganizationViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            CreateOrganizationViewModel dialogModel = null;
            // The context view model is passed twice, as both arguments of the operation.
            dialogModel =
                (CreateOrganizationViewModel)
                ViewModelService.InitViewModelByExecuteOperation(
                    "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService",
                    "GetCreateOrganizationDialog",
                    contextViewModel, contextViewModel);

            // A null dialog model or a failed creation check ends the command before anything is
            // shown, so the backstage content stays as it was.
            if (dialogModel == null ||
                !dialogModel.AssertCanCreateOrganization(false, true)) return;

            // This runs before the model becomes backstage content, so the organization tree
            // already has the preselected entry when it is first shown.
            dialogModel.Organizations.PreselectAndExpandOrganization(dialogModel.SelectedOrganizationId);

            ApplicationService.Backstage.BackstageContent = dialogModel;
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // ApplicationService.Instance is checked before IsActiveUserDatabaseOrOrgAdmin is
            // read, so with no application instance the command is hidden and the admin flag is
            // never read.
            return contextViewModel != null
                   && ApplicationService.Instance != null
                   && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }
    }
}
