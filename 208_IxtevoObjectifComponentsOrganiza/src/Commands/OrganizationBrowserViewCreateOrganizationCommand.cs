using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Create Organization' command of an <see cref="OrganizationBrowserViewModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(200)]
    public class OrganizationBrowserViewCreateOrganizationCommand : ExecuteCmd<OrganizationBrowserViewModel>
    {
        /// <summary>
        /// Executes this command, that is mainly a management of opening & closing a CreateOrganizationDialogModel.
        /// Corresponding UI modal: CreateOrganizationDialog
        /// </summary>
        /// <param name="contextViewModel">Context view model of this command</param>
        /// <param name="contextView">Concrete view of the view model</param>
        public override void Execute(OrganizationBrowserViewModel contextViewModel, object contextView)
        {
            // invoke the model service
            var createOrganizationViewModel =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new List<ViewModel> { contextViewModel }) as CreateOrganizationViewModel;

            // A null or refused result ends the command before any dialog model is created, so
            // there is nothing to remove from the factory.
            if (createOrganizationViewModel == null || !createOrganizationViewModel.AssertCanCreateOrganization(false, true))
            {
                return;
            }

            // The dialog model is created and given its view model before the organization tree is
            // expanded below.
            CreateOrganizationDialogModel createOrganizationDialogModel = ViewModelService.InitViewModel<CreateOrganizationDialogModel>(contextViewModel);
            createOrganizationDialogModel.CreateOrganizationView = createOrganizationViewModel;

            //Expand all nodes to see the pre-selected on top active organization.
            createOrganizationViewModel.Organizations.PreselectAndExpandOrganization(createOrganizationViewModel.SelectedOrganizationId);

            // The dialog result is ignored; CreateOrganizationViewModel carries out the creation
            // itself.
            ViewModelService.ViewService.ShowDialog(createOrganizationDialogModel, contextView);
            // Cleanup runs after every close so later calls get a new dialog model instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(createOrganizationDialogModel, true);
        }

        /// <summary>
        /// Finds the <see cref="OrganizationViewModel"/> identified by <paramref name="entityIdToFind"/> 
        /// in the child hierarchy of the <paramref name="organizations"/>.
        /// </summary>
        /// <param name="organizations">Algorithm starts from this list.</param>
        /// <param name="entityIdToFind">Identifies the searched <see cref="OrganizationViewModel"/>.</param>
        /// <returns>Returns the found <see cref="OrganizationViewModel"/> or null</returns>
        private OrganizationViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations, EntityId entityIdToFind)
        {
            // A null list or id returns null rather than throwing, which also ends the recursion
            // at leaves without child organizations.
            if (organizations == null || entityIdToFind == null)
            {
                return null;
            }

            // Depth-first search: each organization is compared before its children, and the first
            // match found is returned.
            foreach (var organization in organizations)
            {
                if (organization.EntityId.Equals(entityIdToFind))
                {
                    return organization;
                }

                // Recurses into the child organizations; a very deep hierarchy uses one stack
                // frame per level.
                var result = FindOrganization(organization.ChildOrganizations, entityIdToFind);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <inheritdoc />
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService";

        /// <inheritdoc />
        protected override string OperationId { get; } = "GetCreateOrganizationDialogInContextOrganization";

        /// <inheritdoc />
        protected override bool GetExecuteAsync(OrganizationBrowserViewModel contextViewModel) => base.GetExecuteAsync(contextViewModel);

        /// <inheritdoc />
        public override bool IsVisible(OrganizationBrowserViewModel contextViewModel) => contextViewModel != null && ApplicationService.Instance != null && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
    }
}
