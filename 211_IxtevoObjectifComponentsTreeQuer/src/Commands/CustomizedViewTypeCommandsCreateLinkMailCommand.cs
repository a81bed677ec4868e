/*
 * Asks LinkCreatorService to create a mail linking to the customized view type given by
 * DevianceContextEntityId. The contextView argument is not used here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  /// <summary>
  /// Position 400 puts this command after the link file (200) and hyperlink (300) commands. Only
  /// read access is required.
  /// </summary>
  [CommandPosition(400),
   CommandRequiredAccessRight(AccessKind.Read),
   GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
  public class CustomizedViewTypeCommandsCreateLinkMailCommand : GenericViewModelCommand
  {
    public override void Execute( ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TryCreateLinkMail( contextViewModel, DevianceContextEntityId , null);
    }
  }
}
