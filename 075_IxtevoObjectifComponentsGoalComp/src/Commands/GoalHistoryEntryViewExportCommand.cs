/*
 * Exports the revision behind a goal history entry, showing a busy cursor while the export runs.
 * The command is offered only when the current user holds the SXMI export right, whatever history
 * entry is in context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(200)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class GoalHistoryEntryViewExportCommand
      : ViewModelCommand<GoalHistoryEntryViewModel>
  {
    /// <summary>
    /// The single export/import right checked by CanExecute.
    /// </summary>
    private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

    public override void Execute(GoalHistoryEntryViewModel contextViewModel, object contextView)
    {
      // The finally block resets the cursor even when ExportRevision throws, so a failure cannot
      // leave the UI stuck showing busy.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(GoalHistoryEntryViewModel));
        RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// The context view model is ignored here: availability depends only on the user's export
    /// rights.
    /// </summary>
    public override bool CanExecute(GoalHistoryEntryViewModel contextViewModel)
    {
      return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
    }
  }
}
