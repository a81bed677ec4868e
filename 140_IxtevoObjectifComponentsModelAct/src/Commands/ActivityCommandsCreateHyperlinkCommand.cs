/*
 * Offers activity elements a command, placed at position 800 and needing write access, whose only
 * work is to pass the context view-model and the deviance context entity id to
 * LinkCreatorService.TrySaveArtefactAsHyperlink.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(800)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }
}
