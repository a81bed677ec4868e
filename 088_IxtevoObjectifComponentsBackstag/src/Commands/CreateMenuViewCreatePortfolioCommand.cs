/*
 * Adds a create-menu entry, at position 300 and shown only to database or organization admins,
 * that opens the create-project dialog set up to build a portfolio. Execute goes through
 * ShowCreatePortfolioDialog, which wraps QueryViewModelToProceed in a wait cursor and shows the
 * returned dialog model against the calling view. QueryViewModelToProceed asks the create-project
 * service for a CreateProjectViewModel filtered by GetPortfolioFilter, sets its target stereotype
 * to Portfolio, preselects its organization and caches it with the dialog model before handing the
 * dialog model back.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System.Collections.Generic;
  using System.Linq;

    [CommandPositionAttribute(300)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class CreateMenuViewCreatePortfolioCommand
        : ProceedToNextViewCmd<CreateMenuViewModel, GeneralCreateProjectDialogModel>
    {
        #region STATICS

        /// <summary>
        /// Service and operation pair passed to ViewModelService.ExecuteOperation to obtain the
        /// CreateProjectViewModel; the program and value stream create-project commands use the
        /// same pair.
        /// </summary>
        private const string ModelServiceId =
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        private const string OperationId = "GetCreateProjectDialog";

        #endregion STATICS

        #region OVERRIDES

        /// <summary>
        /// Returns true, marking the entry as administrative; IsVisible below likewise requires an
        /// admin user.
        /// </summary>
        public override bool IsAdministrativeCommand
        {
            get { return true; }
        }

        public override void Execute(CreateMenuViewModel contextViewModel, object contextView)
        {
            ShowCreatePortfolioDialog(contextViewModel, contextView);
        }

        #endregion OVERRIDES

        #region METHODS

        /// <summary>
        /// The wait cursor covers the service call and is reset once it returns, also when no dialog
        /// is shown.
        /// </summary>
        internal void ShowCreatePortfolioDialog(CreateMenuViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));

            var generalCreateProjectDialogModel = QueryViewModelToProceed(contextViewModel);
            ViewModelService.CursorService.ResetOverrideCursor();
            if (generalCreateProjectDialogModel == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(generalCreateProjectDialogModel, contextView);
        }

        /// <summary>
        /// Starts from a freshly initialized dialog model and fills it only if the service returns
        /// a CreateProjectViewModel that passes AssertCanCreateProject; otherwise the null result
        /// tells ShowCreatePortfolioDialog to show nothing.
        /// </summary>
        public override GeneralCreateProjectDialogModel QueryViewModelToProceed(CreateMenuViewModel contextViewModel)
        {
            var createProjectDialogModel = new GeneralCreateProjectDialogModel();
            createProjectDialogModel.InitNew();

            // The context view model is passed both as context and as the only input, with the
            // portfolio filter as the only filter and no further view models.
            var createProjectViewModel =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    contextViewModel,
                    new List<ViewModel> { contextViewModel },
                    new List<Filter> { GetPortfolioFilter() }, Enumerable.Empty<ViewModel>()) as CreateProjectViewModel;

            if (createProjectViewModel == null ||
                !createProjectViewModel.AssertCanCreateProject(true, true))
            {
                return null;
            }

            // The kind of project to create is set here on the service result, apart from the
            // filter used in the query.
            createProjectViewModel.TargetStereoType = ProjectStereoType.Portfolio;

            // Opens the organization tree at the organization the service marked as selected.
            createProjectViewModel.Organizations.PreselectAndExpandOrganization(
                createProjectViewModel.SelectedOrganizationId);

            createProjectDialogModel.CreateProjectView = createProjectViewModel;

            // Both the inner create-project view and the dialog model that wraps it are registered
            // in the view model cache.
            ViewModelCache.CacheViewModel(createProjectViewModel);
            ViewModelCache.CacheViewModel(createProjectDialogModel);

            return createProjectDialogModel;
        }

        #endregion METHODS

        /// <summary>
        /// Matches Project entities in any collection ("*") whose stereotype or sub-stereotype is
        /// named Portfolio.
        /// </summary>
        public static Filter GetPortfolioFilter()
        {
            return new Filter
            {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                    CollectionName = "*",
                    Condition = new PredicateCondition {PredicateType = "HasStereoTypeOrSubStereoTypeByName", Param = "Portfolio"}
                };
        }

        /// <summary>
        /// Hidden when there is no context, when no ApplicationService instance exists, or when the
        /// active user is neither a database nor an organization admin; the Instance check runs
        /// first, so the admin flag is read only once an instance exists.
        /// </summary>
        public override bool IsVisible(CreateMenuViewModel contextViewModel)
        {
            return contextViewModel != null && ApplicationService.Instance != null &&
                   ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }
    }
}
