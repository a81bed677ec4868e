/*
 * Exports the current state of an open use case diagram as a new revision through the revision
 * service. The command is offered only when the base allows it and the session is set to create
 * revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command for set a new diagram revision.
  /// </summary>
  [CommandPosition(2500)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  public class UseCaseDiagramWindowExportRevisionCommand : ViewModelCommand<UseCaseDiagramWindowModel>
  {
    /// <inheritdoc />
    public override void Execute(UseCaseDiagramWindowModel contextViewModel,
                                 object contextView)
    {
      // The wait cursor is set inside the try, so the finally block resets it even if the export
      // fails.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UseCaseDiagramWindowModel));
        RevisionService.ExportDiagramRevision(contextViewModel);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    public override bool CanExecute(UseCaseDiagramWindowModel contextViewModel)
    {
      // Because && short-circuits, the session info is cast and its CreateRevisions flag read only
      // when the base allows the command. The session info must be an ObjectifSessionInfo, or the
      // cast throws.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
