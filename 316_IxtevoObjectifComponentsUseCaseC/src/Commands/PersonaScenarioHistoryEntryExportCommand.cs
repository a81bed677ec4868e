/*
 * Exports the revision behind a selected persona scenario history entry, offered only when the
 * current user holds the SXMI export right. Execute wraps the revision service's export of the
 * entry's history view in a wait cursor. CanExecute asks the rights service and does not look at
 * the entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command for export .sxmi file of the persona scenario revision.
  /// </summary>
  [CommandPosition(200)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  public class PersonaScenarioHistoryEntryExportCommand : ViewModelCommand<PersonaScenarioHistoryEntryModel>
  {
    /// <summary>
    /// The single right that CanExecute checks for.
    /// </summary>
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT =
        ExportImportRights.SxmiExport;

    /// <inheritdoc />
    public override void Execute(PersonaScenarioHistoryEntryModel contextViewModel, object contextView)
    {
      // The cursor is set inside the try, so the finally block restores it whether the export
      // succeeds or throws.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonaScenarioHistoryEntryModel));

        RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <inheritdoc />
    public override bool CanExecute(PersonaScenarioHistoryEntryModel contextViewModel)
    {
      // The same answer for every scenario entry, because only the user's export rights are
      // checked.
      return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
    }
  }
}
