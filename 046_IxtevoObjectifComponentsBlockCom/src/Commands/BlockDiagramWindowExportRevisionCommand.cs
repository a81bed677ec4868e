/*
 * Exports a revision of the open diagram window. Execute forces a busy cursor around
 * RevisionService.ExportDiagramRevision and resets it in finally. CanExecute requires both the
 * base check and the session's CreateRevisions flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2200)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class BlockDiagramWindowExportRevisionCommand : ViewModelCommand<BlockDiagramWindowModel>
  {
    public override void Execute(BlockDiagramWindowModel contextViewModel, object contextView)
    {
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BlockDiagramWindowModel));

        RevisionService.ExportDiagramRevision(contextViewModel);
      }
      finally
      {
        // Runs even if the export throws.
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    public override bool CanExecute(BlockDiagramWindowModel contextViewModel)
    {
      // Assumes SessionInfo is an ObjectifSessionInfo. With CreateRevisions false the command
      // stays disabled even when the base check passes.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
