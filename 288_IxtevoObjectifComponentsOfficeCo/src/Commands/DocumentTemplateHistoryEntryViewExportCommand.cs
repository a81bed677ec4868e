/*
 * Exports the revision behind a document template history entry through RevisionService while a
 * wait cursor is shown. The command is offered only when the session holds the SxmiExport
 * export/import right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(400)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentTemplateHistoryEntryViewExportCommand : ViewModelCommand<DocumentTemplateHistoryEntryViewModel>
  {
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

    public override void Execute(DocumentTemplateHistoryEntryViewModel contextViewModel, object contextView)
    {
      // The cursor override is undone in finally, so an export that throws does not leave the wait
      // cursor set.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (DocumentHistoryEntryViewModel));
        RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// Only the export right decides availability; the entry itself is not checked.
    /// </summary>
    public override bool CanExecute(DocumentTemplateHistoryEntryViewModel contextViewModel) => ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.SxmiExport);
  }
}
