/*
 * Exports the revision behind a block history entry. Execute forces a busy cursor, asks
 * RevisionService to export the entry's ElementHistoryEntryView, and resets the cursor in a
 * finally block. CanExecute ignores the entry and depends only on whether the session holds the
 * SXMI export right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(200)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class BlockHistoryEntryExportCommand : ViewModelCommand<BlockHistoryEntryModel>
  {
    /// <summary>
    /// The right that CanExecute checks. BlockDiagramHistoryEntryExportCommand checks the same
    /// value.
    /// </summary>
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

    public override void Execute(BlockHistoryEntryModel contextViewModel, object contextView)
    {
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BlockHistoryEntryModel));

        RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        // Runs even if the export throws, so the busy cursor is never left in place.
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    public override bool CanExecute(BlockHistoryEntryModel contextViewModel)
    {
      // The context view model is not consulted, so every entry, including null, gets the same
      // answer.
      return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
    }
  }
}
