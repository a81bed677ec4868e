/*
 * Adds a create-menu entry, at position 200 and shown only to database or organization admins,
 * that opens the create-project dialog set up to create a program. Execute forwards to
 * ShowCreateProgramDialog, which sets a wait cursor, obtains the dialog model from
 * QueryViewModelToProceed and shows it against the calling view. The query calls the
 * create-project service with the program filter, checks that the returned view model may create a
 * project, sets its target stereotype to Program, preselects its organization and caches it
 * together with the dialog model.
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

    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class CreateMenuViewCreateProgramCommand
        : ProceedToNextViewCmd<CreateMenuViewModel, GeneralCreateProjectDialogModel>
    {
        #region STATICS

        /// <summary>
        /// Same service and operation pair as the portfolio command; only the filter and target
        /// stereotype differ in the query.
        /// </summary>
        private const string ModelServiceId =
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        private const string OperationId = "GetCreateProjectDialog";

        #endregion STATICS

        #region OVERRIDES

        /// <summary>
        /// Returns true, marking the entry as administrative, in line with the admin check in
        /// IsVisible.
        /// </summary>
        public override bool IsAdministrativeCommand
        {
            get { return true; }
        }

        public override void Execute(CreateMenuViewModel contextViewModel, object contextView)
        {
            ShowCreateProgramDialog(contextViewModel, contextView);
        }

        #endregion OVERRIDES

        #region METHODS

        internal void ShowCreateProgramDialog(CreateMenuViewModel contextViewModel, object contextView)
        {
            // The wait cursor is tied to the CreateProjectViewModel type while the service call
            // runs.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));

            var generalCreateProjectDialogModel = QueryViewModelToProceed(contextViewModel);
            if (generalCreateProjectDialogModel == null)
            {
                return;
            }

            // Cleared just before the dialog opens, so the dialog is not shown under a wait
            // cursor.
            ViewModelService.CursorService.ResetOverrideCursor();
            ViewModelService.ViewService.ShowDialog(generalCreateProjectDialogModel, contextView);
        }

        /// <summary>
        /// Returns null when the service yields no CreateProjectViewModel or AssertCanCreateProject
        /// fails with both flags true; the initialized dialog model is then discarded.
        /// </summary>
        public override GeneralCreateProjectDialogModel QueryViewModelToProceed(CreateMenuViewModel contextViewModel)
        {
            var createProjectDialogModel = new GeneralCreateProjectDialogModel();
            createProjectDialogModel.InitNew();

            var createProjectViewModel =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    contextViewModel,
                    new List<ViewModel> { contextViewModel },
                    new List<Filter> { GetProgramFilter() }, Enumerable.Empty<ViewModel>()) as CreateProjectViewModel;

            if (createProjectViewModel == null ||
                !createProjectViewModel.AssertCanCreateProject(true, true))
            {
                return null;
            }

            // The target stereotype is set on the service result after the check, not taken from
            // the filter.
            createProjectViewModel.TargetStereoType = ProjectStereoType.Program;

            createProjectViewModel.Organizations.PreselectAndExpandOrganization(
                createProjectViewModel.SelectedOrganizationId);

            createProjectDialogModel.CreateProjectView = createProjectViewModel;

            ViewModelCache.CacheViewModel(createProjectViewModel);
            ViewModelCache.CacheViewModel(createProjectDialogModel);

            return createProjectDialogModel;
        }

        #endregion METHODS

        /// <summary>
        /// Matches Project entities in any collection ("*") whose stereotype or sub-stereotype is
        /// named Program.
        /// </summary>
        public static Filter GetProgramFilter()
        {
            return new Filter
            {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                    CollectionName = "*",
                    Condition = new PredicateCondition {PredicateType = "HasStereoTypeOrSubStereoTypeByName", Param = "Program"}
                };
        }

        /// <summary>
        /// Requires a context, an ApplicationService instance and an active user who is a database
        /// or organization admin.
        /// </summary>
        public override bool IsVisible(CreateMenuViewModel contextViewModel)
        {
            return contextViewModel != null && ApplicationService.Instance != null &&
                   ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }
    }
}
