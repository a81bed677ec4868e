/*
 * Exports the revision held by an internal diagram history entry by passing its
 * ElementHistoryEntryView to RevisionService while a busy cursor is shown. Availability does not
 * depend on the context view model. It is decided only by whether the current user holds the
 * SxmiExport right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    

    /// <summary>
    /// Exports the revision of the history entry.
    /// </summary>
    [CommandPositionAttribute( 200 )]
    [CommandRequiredAccessRight(AccessKind.Read )]
    public class InternalDiagramHistoryEntryExportCommand : ViewModelCommand<InternalDiagramHistoryEntryModel>
    {
        public override void Execute(InternalDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor( CursorState.Busy,
                                                                       typeof( InternalDiagramHistoryEntryModel ) );
                RevisionService.ExportRevision( contextViewModel.ElementHistoryEntryView );
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// The single right checked by CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
        /// <summary>
        /// The context view model is ignored and the base CanExecute is not called, so only the
        /// export right decides.
        /// </summary>
        public override bool CanExecute(InternalDiagramHistoryEntryModel contextViewModel)
            => ExportImportRightsService.HasNecessaryExportImportRights( NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT );
    }
}
