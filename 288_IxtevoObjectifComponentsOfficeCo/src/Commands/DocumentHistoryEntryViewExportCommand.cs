/*
 * Exports the revision behind a document history entry through RevisionService while a wait cursor
 * is shown. The command is offered only when the session holds the SxmiExport export/import right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(500)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentHistoryEntryViewExportCommand : ViewModelCommand<DocumentHistoryEntryViewModel>
  {
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

    public override void Execute(DocumentHistoryEntryViewModel contextViewModel, object contextView)
    {
      try
      {
        // The cursor is reset in finally, so an export that throws still clears the wait cursor.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (DocumentHistoryEntryViewModel));
        RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// Availability depends only on the export right; the context view model is not consulted.
    /// </summary>
    public override bool CanExecute(DocumentHistoryEntryViewModel contextViewModel) => ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.SxmiExport);
  }
}
