/*
 * Command in the value stream dialog, at position 900 and requiring create access, that opens a
 * nested create-project dialog and records the result on the value stream dialog model.
 * QueryViewModelToProceed builds the nested dialog on first use through the create-project
 * service, naming the project after the value stream, and on later uses reuses the dialog stored
 * in CreateProjectDialog. Execute stores the dialog only when ShowDialog returns true, then either
 * marks the project as created or, if it already was, refreshes the project info. CanExecute
 * requires an editable dialog, an admin user and create availability for the Project type.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System.Collections.Generic;
  using System.Linq;

    [CommandPositionAttribute(900)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    public class ValueStreamDialogCreateProjectCommand
        : ProceedToNextViewCmd<ValueStreamDialogModel, ValueStreamDialogCreateProjectDialogModel>
    {
        #region STATICS

        private const string ModelServiceId =
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        private const string OperationId = "GetCreateProjectDialog";

        #endregion STATICS

        public override void Execute(ValueStreamDialogModel contextViewModel, object contextView)
        {
            var dialog = QueryViewModelToProceed(contextViewModel);
            if (dialog == null) return;

            // A cancelled dialog leaves CreateProjectDialog and IsProjectCreated untouched, so
            // after a first-time cancel the next run queries the service again.
            if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
            {
                contextViewModel.CreateProjectDialog = dialog;
                // The first confirmed dialog only sets the flag; each later confirmation calls
                // RefreshCreateProjectInfo instead.
                if (!contextViewModel.IsProjectCreated)
                {
                    contextViewModel.IsProjectCreated = true;
                }
                else
                {
                    contextViewModel.RefreshCreateProjectInfo();
                }
            }
        }

        public override bool CanExecute(ValueStreamDialogModel contextViewModel)
        {
            if (contextViewModel == null || contextViewModel.IsReadOnly) return false;

            if (ApplicationService.Instance == null || !ApplicationService.IsActiveUserDatabaseOrOrgAdmin) return false;

            // Hands the Project type named in this class's CommandCreatingTypes attribute to the
            // context-menu builder to decide whether creating is offered.
            return ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(
                CommandCreatingTypesAttribute.GetFromObject(this));
        }

        public override ValueStreamDialogCreateProjectDialogModel QueryViewModelToProceed(
            ValueStreamDialogModel contextViewModel)
        {
            ValueStreamDialogCreateProjectDialogModel projectDialogModel = null;
            // No stored dialog yet, so one is built from the service; unlike the create-menu
            // commands, no filter list is passed.
            if (contextViewModel.CreateProjectDialog == null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));
                var createProjectViewModel = ViewModelService.ExecuteOperation(
                                                 ModelServiceId, OperationId, contextViewModel,
                                                 new List<ViewModel> { contextViewModel }, Enumerable.Empty<ViewModel>())
                                             as CreateProjectViewModel;

                if (createProjectViewModel == null
                    || !createProjectViewModel.AssertCanCreateProject(true, true))
                {
                    // The cursor is reset on this early exit as well as after a successful build.
                    ViewModelService.CursorService.ResetOverrideCursor();
                    return null;
                }

                createProjectViewModel.Organizations.PreselectAndExpandOrganization(
                    createProjectViewModel.SelectedOrganizationId);
                // The new project defaults to the value stream's name.
                createProjectViewModel.Name = contextViewModel.Name;

                // The dialog model is queried with ViewModelQueryDepth rather than constructed,
                // then given the create-project view.
                projectDialogModel = ViewModelService.QueryViewModel<ValueStreamDialogCreateProjectDialogModel>(
                    contextViewModel, ViewModelQueryDepth);
                projectDialogModel.CreateProjectView = createProjectViewModel;

                ViewModelService.CursorService.ResetOverrideCursor();
            }
            else
            {
                projectDialogModel = contextViewModel.CreateProjectDialog;
                // Reused dialog: IsEditPlaceholder is cleared on its view before it is shown
                // again.
                projectDialogModel.CreateProjectView.IsEditPlaceholder = false;
            }

            // Also covers the reuse branch, whose stored dialog and view are not checked earlier.
            if (projectDialogModel == null || projectDialogModel.CreateProjectView == null)
            {
                return null;
            }

            // Set on both branches, so the nested dialog never offers creating a template.
            projectDialogModel.CreateProjectView.AllowCreateAsTemplate = false;

            ViewModelCache.CacheViewModel(projectDialogModel);
            ViewModelCache.CacheViewModel(projectDialogModel.CreateProjectView);

            return projectDialogModel;
        }
    }
}
