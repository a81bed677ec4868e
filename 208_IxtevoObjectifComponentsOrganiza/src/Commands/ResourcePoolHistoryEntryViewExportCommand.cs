/*
 * Exports the revision behind a resource pool history entry through the revision service. A busy
 * cursor is shown for the duration of the export. The command is enabled only when the user holds
 * the SXMI export right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(400)]
	public class ResourcePoolHistoryEntryViewExportCommand : ViewModelCommand<ResourcePoolHistoryEntryViewModel>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(ResourcePoolHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The busy cursor is tied to this view model type. The finally block resets it
                // even when the export throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ResourcePoolHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Checks only the export right; the base CanExecute is not consulted.
        /// </summary>
        public override bool CanExecute(ResourcePoolHistoryEntryViewModel contextViewModel)
        {
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
