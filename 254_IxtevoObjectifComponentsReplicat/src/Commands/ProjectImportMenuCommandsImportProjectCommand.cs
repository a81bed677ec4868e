/*
 * Adds the import project entry to the backstage import menu and opens the
 * ImportProjectDialogModel for the context entity as a dialog. It is enabled when the context can
 * be listed and the SXMI import right is present.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
    public class ProjectImportMenuCommandsImportProjectCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// CanExecute requires this flag, on top of the Create access kind declared on the class.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_IMPORT = ExportImportRights.SxmiImport;

        public override string Name
        {
            get { return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name); }
        }

        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The dialog is queried with the context's EntityId, so a null context would fail
            // here; CanExecute rejects null first.
            ImportProjectDialogModel dialog = (ImportProjectDialogModel)ViewModelService.QueryViewModel(typeof(ImportProjectDialogModel), contextViewModel.EntityId, 0);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Unlike the export command, this checks listing rights rather than HasReadAccessKind.
            return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_IMPORT);
        }
    }
}
