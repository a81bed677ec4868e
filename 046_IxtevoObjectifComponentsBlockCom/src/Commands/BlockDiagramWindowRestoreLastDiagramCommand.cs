/*
 * Restores the last stored revision of a diagram window, but only after the user confirms a
 * localized question; declining does nothing. Like the export command, CanExecute requires the
 * base check and the session's CreateRevisions flag, and the command needs write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class BlockDiagramWindowRestoreLastDiagramCommand : ViewModelCommand<BlockDiagramWindowModel>
  {
    public override void Execute(BlockDiagramWindowModel contextViewModel, object contextView)
    {
      // The window model is passed to Confirm along with the message and caption; only a true
      // answer reaches the restore.
      if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"),
                                               LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"),
                                               contextViewModel))
      {
        RevisionService.RestoreLastDiagramRevision(contextViewModel);
      }
    }

    public override bool CanExecute(BlockDiagramWindowModel contextViewModel)
    {
      // Disabled whenever the session does not create revisions, whatever the base check says.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
