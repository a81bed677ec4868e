/*
 * Saves a profile configuration window model through the view model service while a busy cursor is
 * shown. If the saved profile is the application's active profile, the current session is
 * re-authenticated afterwards. The cursor is reset in a finally block even when the save throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [CommandRequiredAccessRight(AccessKind.All)]
  [CommandPosition(200)]
  public class ProfileConfigurationWindowSaveCommand : ViewModelCommand<ProfileConfigurationWindowModel>
  {

    #region --- Methods ---

    public override void Execute(ProfileConfigurationWindowModel contextViewModel, object contextView)
    {
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ProfileConfigurationWindowModel));
        bool queryResult = false;
        // The same model is passed as both context and data, and the query result flag is false.
        ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, queryResult);

        // Compared ignoring version so the active profile still matches after the save; with no
        // active profile, re-authentication is skipped.
        if (ApplicationService.ActiveProfile != null && ApplicationService.ActiveProfile.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId))
        {
          ViewModelService.ReAuthenticate(ViewModelService.SessionInfo);
        }


      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    #endregion
  }
}
