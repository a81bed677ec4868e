/*
 * Opens the project's working-days view in the document area from the project menu. The command
 * name is adapted to the project stereotype, and either read access or administrator status
 * enables it.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ProjectMenuViewShowProjectWorkingDaysCommand : ProceedToNextViewCmd<ProjectMenuViewModel, ProjectWorkingDaysViewModel>
  {
    public override string Name
    {
      // The backstage menu service rewrites the base name according to the project stereotype.
      get { return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name); }
    }

    public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
    {
      ApplicationService.WorkspaceIsVisible = true;

      // After the workspace is made visible, the working-days view model is queried below the menu
      // view model at the base query depth and opened as a document.
      var targetViewModel = ViewModelService.QueryViewModel<ProjectWorkingDaysViewModel>(contextViewModel, ViewModelQueryDepth, null);
      WpfViewService.PaneService.OpenInDocumentContentHost(targetViewModel);
    }

    public override bool CanExecute(ProjectMenuViewModel contextViewModel)
    {
      // && binds tighter than ||, so the command is enabled when a non-null context has read
      // access, when the active database user is an administrator, or when the current user is
      // admin in the workspace context; the admin checks apply even with a null context.
      return contextViewModel != null && contextViewModel.HasReadAccessKind || 
             (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator ||
              WorkspaceService.CurrentUserIsAdminInContext());
    }
  }
}
