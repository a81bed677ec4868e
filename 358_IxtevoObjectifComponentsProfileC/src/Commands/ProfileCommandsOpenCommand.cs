/*
 * Default command for profile entities. It queries the configuration window model to proceed to
 * through the base command and opens it in a document content pane. It needs write access and is
 * marked administrative.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Write)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile")]
  [CommandPosition(200)]
  public class ProfileCommandsOpenCommand : GenericProceedToNextViewCmd<ProfileConfigurationWindowModel>
  {
    #region --- Methods ---

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The query and the opening happen in one step, so whatever the base query returns is handed
      // straight to the pane service.
      WpfViewService.PaneService.OpenInDocumentContentHost(QueryViewModelToProceed(contextViewModel));
    }
    #endregion

    #region --- Properties ---

    public override bool IsAdministrativeCommand => true;
    #endregion
  }
}
