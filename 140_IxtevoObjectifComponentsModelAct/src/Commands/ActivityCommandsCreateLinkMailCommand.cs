/*
 * Offers activity elements a command, placed at position 900 and needing write access, that passes
 * the context view-model and the deviance context entity id to
 * LinkCreatorService.TryCreateLinkMail; the command does nothing else itself.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(900)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
