using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Create Project' command of an <see cref="OrganizationBrowserOrganizationViewModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(900)]
    public class OrganizationBrowserOrganizationViewCreateProjectCommand : ExecuteCmd<OrganizationBrowserOrganizationViewModel>
    {
        /// <summary>
        /// Executes this command, that is mainly a management of opening & closing a CreateProjectDialogModel.
        /// Corresponding UI modal: CreateProjectDialog
        /// </summary>
        /// <param name="contextViewModel">Context view model of this command</param>
        /// <param name="contextView">Concrete view of the view model</param>
        public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
        {
            // The project filter is handed to the model service as the only entry, so the service
            // can choose the best-suited organization for the new project.
            List<Filter> filter = new List<Filter> {CreateMenuViewCreateProjectCommand.GetProjectFilter()};

            // Always creates a Regular project; other stereotypes reach the same dialog through
            // ShowCreateProjectDialog with a different target.
            ShowCreateProjectDialog(contextViewModel, contextView, ModelServiceId, OperationId, ProjectStereoType.Project, filter);
        }

        /// <summary>
        /// Shows the create-project dialog for <paramref name="contextViewModel"/>.
        /// </summary>
        /// <param name="contextViewModel">An <see cref="OrganizationBrowserOrganizationViewModel"/>.</param>
        /// <param name="contextView">The context view object given by the UI</param>
        /// <param name="modelServiceId">The ID of the ModelService to open the dialog.</param>
        /// <param name="operationId">The ID of the operation of the model service.</param>
        /// <param name="targetStereoType">If the new object should be a special <see cref="ProjectStereoType"/>.</param>
        /// <param name="filter">An optional filter to find the best suitable organization.</param>
        internal static void ShowCreateProjectDialog(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView, string modelServiceId, string operationId, ProjectStereoType targetStereoType, IEnumerable<Filter> filter)
        {
            // The cast yields null if the service returns anything other than a
            // CreateProjectViewModel, and the check below then ends the command silently.
            var createProjectViewModel = ViewModelService.ExecuteOperation(modelServiceId, operationId, contextViewModel, new List<ViewModel> { contextViewModel }, filter, null) as CreateProjectViewModel;

            // AssertCanCreateProject runs before any dialog model is created, so a refused check
            // leaves nothing to clean up.
            if (createProjectViewModel == null || !createProjectViewModel.AssertCanCreateProject(false, true))
            {
                return;
            }

            //Expand all nodes to see the pre-selected on top active organization.
            createProjectViewModel.Organizations.PreselectAndExpandOrganization(createProjectViewModel.SelectedOrganizationId);
            // The stereotype is set on the inner view model before it is attached to the dialog
            // model, so the dialog opens with it already in place.
            createProjectViewModel.TargetStereoType = targetStereoType;

            // The dialog model is initialized in the context of the organization view model that
            // invoked the command.
            CreateProjectDialogModel createProjectDialogModel = ViewModelService.InitViewModel<CreateProjectDialogModel>(contextViewModel);
            createProjectDialogModel.CreateProjectView = createProjectViewModel;
            // ShowDialog blocks until the modal closes; its result is ignored because the
            // create-project view model carries out the creation itself.
            ViewModelService.ViewService.ShowDialog(createProjectDialogModel, contextView);
            // The dialog model is removed from the factory after every close, whether confirmed or
            // cancelled, so the next call gets a fresh instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(createProjectDialogModel, true);
        }

        /// <inheritdoc />
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        /// <inheritdoc />
        protected override string OperationId { get; } = "GetCreateProjectDialogInContextOrganization";

        /// <inheritdoc />
        protected override bool GetExecuteAsync(OrganizationBrowserOrganizationViewModel contextViewModel) => base.GetExecuteAsync(contextViewModel);

        /// <inheritdoc />
        public override bool IsVisible(OrganizationBrowserOrganizationViewModel contextViewModel) => contextViewModel != null && ApplicationService.Instance != null && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
    }
}
