/*
 * Restores the last revision of an open use case diagram, but only after the user confirms a
 * localized question. The command needs write access and is available only when the session is set
 * to create revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command for restoring previous diagram revision
  /// </summary>
  [CommandPosition(2400)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
  public class UseCaseDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<UseCaseDiagramWindowModel>
  {
    /// <inheritdoc />
    public override void Execute(UseCaseDiagramWindowModel contextViewModel,
                               object contextView)
    {
      // When the user declines, nothing is restored. No wait cursor is set around this restore.
      if (ViewModelService.ViewService.Confirm(
        LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"),
        LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"),
        contextViewModel))
      {
        RevisionService.RestoreLastDiagramRevision(contextViewModel);
      }
    }

    public override bool CanExecute(UseCaseDiagramWindowModel contextViewModel)
    {
      // The base check runs first; only when it passes is the session info cast to
      // ObjectifSessionInfo and its CreateRevisions flag read.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
