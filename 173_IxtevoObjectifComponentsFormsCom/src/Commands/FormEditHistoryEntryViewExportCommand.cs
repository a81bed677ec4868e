/*
 * Exports the revision behind a form edit history entry through RevisionService while a wait
 * cursor is shown. The command is enabled only when the user holds the SXMI export right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Read )]
    [CommandPosition( 300 )]
    public class FormEditHistoryEntryViewExportCommand : ViewModelCommand<FormEditHistoryEntryViewModel>
    {
        /// <summary>
        /// The single export/import right checked by CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute( FormEditHistoryEntryViewModel contextViewModel, object contextView )
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor( RiaFramework.RiaViewModel.CursorState.Wait, typeof( FormEditHistoryEntryViewModel ) );
                RevisionService.ExportRevision( contextViewModel.ElementHistoryEntryView );
            }
            finally
            {
                // Reset in finally so that a failing export does not leave the wait cursor in
                // place.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute( FormEditHistoryEntryViewModel contextViewModel )
        {
            // base.CanExecute is not consulted, so only the export right decides availability.
            return ExportImportRightsService.HasNecessaryExportImportRights( NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT );
        }
    }
}
