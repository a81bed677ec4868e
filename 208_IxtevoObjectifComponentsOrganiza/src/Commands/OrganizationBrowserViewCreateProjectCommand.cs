using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// 'Create Project' command of an <see cref="OrganizationBrowserViewModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(300)]
    public class OrganizationBrowserViewCreateProjectCommand : ExecuteCmd<OrganizationBrowserViewModel>
    {
        /// <summary>
        /// Executes this command, that is mainly a management of opening & closing a CreateProjectDialogModel.
        /// Corresponding UI modal: CreateProjectDialog
        /// </summary>
        /// <param name="contextViewModel">Context view model of this command</param>
        /// <param name="contextView">Concrete view of the view model</param>
        public override void Execute(OrganizationBrowserViewModel contextViewModel, object contextView)
        {
            // The only filter is the project filter, which lets the service pick the most suitable
            // organization.
            List<Filter> filter = new List<Filter> { CreateMenuViewCreateProjectCommand.GetProjectFilter() };

            // Creates a Regular project, the same call the organization-view variant makes with
            // its own context.
            ShowCreateProjectDialog(contextViewModel,
                                    contextView,
                                    ModelServiceId,
                                    OperationId,
                                    ProjectStereoType.Project,
                                    filter);
        }

        /// <summary>
        /// Shows the create-project dialog for <paramref name="contextViewModel"/>.
        /// </summary>
        /// <param name="contextViewModel">An <see cref="OrganizationBrowserViewModel"/>.</param>
        /// <param name="contextView">The context view object given by the UI</param>
        /// <param name="modelServiceId">The ID of the ModelService to open the dialog.</param>
        /// <param name="operationId">The ID of the operation of the model service.</param>
        /// <param name="targetStereoType">If the new object should be a special <see cref="ProjectStereoType"/>.</param>
        /// <param name="filter">An optional filter to find the best suitable organization.</param>
        internal static void ShowCreateProjectDialog(OrganizationBrowserViewModel contextViewModel, object contextView, string modelServiceId, string operationId, ProjectStereoType targetStereoType, IEnumerable<Filter> filter)
        {
            // A result of the wrong type becomes null here and is treated the same as a refusal.
            var createProjectViewModel = ViewModelService.ExecuteOperation(modelServiceId, operationId, contextViewModel, new List<ViewModel> { contextViewModel }, filter, null) as CreateProjectViewModel;

            // Stops before any dialog model is created when the service gives no view model or
            // creation is not allowed.
            if (createProjectViewModel == null || !createProjectViewModel.AssertCanCreateProject(false, true))
            {
                return;
            }

            // Unlike the organization-view variant, the organization tree is not expanded or
            // preselected here.
            createProjectViewModel.TargetStereoType = targetStereoType;

            // The dialog model is created in the context of the browser view model.
            CreateProjectDialogModel createProjectDialogModel = ViewModelService.InitViewModel<CreateProjectDialogModel>(contextViewModel);
            createProjectDialogModel.CreateProjectView = createProjectViewModel;
            // The modal's result is ignored; cleanup below runs on every close.
            ViewModelService.ViewService.ShowDialog(createProjectDialogModel, contextView);
            // Removing the dialog model from the factory stops a later call from reusing this
            // instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(createProjectDialogModel, true);
        }

        /// <inheritdoc />
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        /// <inheritdoc />
        protected override string OperationId { get; } = "GetCreateProjectDialogInContextOrganization";

        /// <inheritdoc />
        protected override bool GetExecuteAsync(OrganizationBrowserViewModel contextViewModel) => false;

        /// <inheritdoc />
        public override bool IsVisible(OrganizationBrowserViewModel contextViewModel) => contextViewModel != null && ApplicationService.Instance != null && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
    }
}
