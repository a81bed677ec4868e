/*
 * Saves the customized view type given by DevianceContextEntityId as a link file through
 * LinkCreatorService, with the current view model as context. contextView is not used.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  /// <summary>
  /// Position 200 is the lowest of the three CustomizedViewType link commands, ahead of hyperlink
  /// (300) and mail (400).
  /// </summary>
  [CommandPosition(200),
   CommandRequiredAccessRight(AccessKind.Read),
   GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
  public class CustomizedViewTypeCommandsCreateLinkFileCommand : GenericViewModelCommand
  {
    public override void Execute( ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsLinkFile( contextViewModel, DevianceContextEntityId, null);
    }
  }
}
