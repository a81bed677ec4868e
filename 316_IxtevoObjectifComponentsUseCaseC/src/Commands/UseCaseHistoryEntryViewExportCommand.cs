/*
 * Exports the revision behind a selected use case history entry, offered only when the current
 * user holds the SXMI export right. Execute hands the entry's history view to the revision service
 * without setting a wait cursor. CanExecute asks the rights service and ignores the entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command for export .sxmi file of the use case revision.
  /// </summary>
  [CommandPosition(200)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  public class UseCaseHistoryEntryViewExportCommand : ViewModelCommand<UseCaseHistoryEntryViewModel>
  {
    /// <summary>
    /// The single right that CanExecute checks for.
    /// </summary>
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT =
        ExportImportRights.SxmiExport;

    /// <inheritdoc />
    public override void Execute(UseCaseHistoryEntryViewModel contextViewModel, object contextView)
    {
      RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
    }

    /// <inheritdoc />
    public override bool CanExecute(UseCaseHistoryEntryViewModel contextViewModel)
    {
      // Only the user's export rights are checked, so every use case entry gets the same answer.
      return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
    }
  }
}
