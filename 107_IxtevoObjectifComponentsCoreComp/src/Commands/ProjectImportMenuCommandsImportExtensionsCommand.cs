/*
 * Adds an "import extensions" entry to the project import backstage menu, which opens the
 * extension import dialog in a floating pane. The entry is offered only to database administrators
 * or project administrators who also hold the ImportExtensions export/import right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
  [CommandPosition(100)]
  [CommandRequiredAccessRight(AccessKind.NotDefined)]
  public class ProjectImportMenuCommandsImportExtensionsCommand : ProceedToNextViewCmd<ViewModel, ExtensionImportDialogModel>
  {
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_EXTENSIONS  = ExportImportRights.ImportExtensions;

    /// <summary>
    /// The base name is passed to BackstageMenuCommandService, which adjusts it for the project's
    /// stereotype.
    /// </summary>
    public override string Name 
    {
      get
      {
        return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
      }
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The dialog model comes from the base class's QueryViewModelToProceed, and it is shown as a
      // floating pane rather than a docked one.
      var dialogModel = QueryViewModelToProceed(contextViewModel);
      WpfViewService.PaneService.OpenFloatingPane(dialogModel);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      // Because && binds tighter than ||, this reads: the context is not null, and either the
      // active database user exists and is an administrator or the current user is a project admin
      // in this context.
      if (contextViewModel != null &&
          (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator || WorkspaceService.CurrentUserIsProjectAdminInContext()))
      {
        // Even an administrator also needs the ImportExtensions right; without it the command is
        // unavailable.
        return ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.ImportExtensions);
      }

      return false;
    }

    /// <summary>
    /// The command is always flagged as administrative.
    /// </summary>
    public override bool IsAdministrativeCommand
    {
      get
      {
        return true;
      }
    }
  }
}
