/*
 * Closes the document panes of a profile configuration window. A busy cursor is forced while the
 * panes close, and only read access is needed to run the command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [CommandRequiredAccessRight(AccessKind.Read)]
  [CommandPosition(1000)]
  public class ProfileConfigurationWindowClosePaneCommand : ViewModelCommand<ProfileConfigurationWindowModel>
  {
    #region --- Methods ---

    public override void Execute(ProfileConfigurationWindowModel contextViewModel, object contextView)
    {
      // The override is keyed by the ViewModel type.
      ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
      try
      {
        WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
      }
      finally
      {
        // In a finally block so the cursor is reset even if closing the panes throws.
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    #endregion
  }
}
