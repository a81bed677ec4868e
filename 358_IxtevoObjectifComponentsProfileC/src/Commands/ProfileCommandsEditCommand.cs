/*
 * Edits an existing profile in a dialog. Execute queries the dialog model and returns if there is
 * none, then shows it. On confirm it updates the profile, asks the workspace to update the active
 * profile, and can open the configuration window. On cancel it calls OnCancelDialog.
 * OnDisposeDialog runs in a finally block on every path once the dialog exists. SetupDialog makes
 * the dialog read-only when write access is missing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [CommandRequiredAccessRight(AccessKind.Write)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile")]
  [CommandPosition(100)]
  public class ProfileCommandsEditCommand : GenericUpdateViewWithDialogCmd<ProfileDialogModel>
  {
    #region --- Methods ---

    protected override bool GetExecuteAsync(ViewModel contextViewModel, ProfileDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      ProfileDialogModel profileDialogModel = QueryDialog(contextViewModel);

      // Returning here skips the try block, so no dispose call happens for a dialog that was never
      // created.
      if (profileDialogModel == null)
        return;

      try
      {
        if (ViewModelService.ViewService.ShowDialog(profileDialogModel, contextView))
        {
          bool executeAsync = GetExecuteAsync(contextViewModel, profileDialogModel);
          UpdateDialogModel(contextViewModel, profileDialogModel, executeAsync);
          // Runs only after a confirmed update, never on cancel.
          WorkspaceService.UpdateActiveProfile();

          if (profileDialogModel.OpenConfig)
          {
            // Unlike the create commands, the configuration window is queried from the dialog
            // model itself, at depth 1.
            var configurationModel = ViewModelService.QueryViewModel<ProfileConfigurationWindowModel>(profileDialogModel, 1);
            WpfViewService.PaneService.OpenInDocumentContentHost(configurationModel);
          }
        }
        else
        {
          OnCancelDialog(profileDialogModel);
        }
      }
      finally
      {
        // Runs after confirm, after cancel and when anything above throws.
        OnDisposeDialog(profileDialogModel);
      }
    }

    protected override void SetupDialog(ViewModel contextViewModel, ProfileDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);

      // Base setup runs first; this step can only turn read-only on and never turns it back off.
      if (!dialogModel.HasWriteAccessKind)
        dialogModel.IsReadOnly = true;
    }
    #endregion
    #region --- Properties ---

    public override bool IsAdministrativeCommand => true;
    #endregion
  }
}
