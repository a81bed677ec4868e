/*
 * Exports the revision behind one history entry and shows a wait cursor while
 * RevisionService.ExportRevision runs. Availability depends only on the user holding the SXMI
 * export right, not on anything in the entry itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectHistoryEntryViewExportCommand : ViewModelCommand<ProjectHistoryEntryViewModel>
    {
        /// <summary>
        /// This is the single export/import right that CanExecute checks.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(ProjectHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor override even when the export throws, so a
            // failed export does not leave the wait cursor in place. The exception still
            // propagates to the caller.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ProjectHistoryEntryViewModel contextViewModel)
        {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
