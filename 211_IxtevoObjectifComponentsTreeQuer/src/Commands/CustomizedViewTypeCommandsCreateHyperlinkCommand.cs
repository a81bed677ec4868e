/*
 * Passes the current view model and DevianceContextEntityId to LinkCreatorService to save the
 * customized view type as a hyperlink. The command needs only read access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  /// <summary>
  /// Position 300 places this command between the link file command (200) and the link mail command
  /// (400) for CustomizedViewType.
  /// </summary>
  [CommandPosition(300),
   CommandRequiredAccessRight(AccessKind.Read),
   GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
  public class CustomizedViewTypeCommandsCreateHyperlinkCommand : GenericViewModelCommand
  {
    public override void Execute( ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
    }
  }
}
