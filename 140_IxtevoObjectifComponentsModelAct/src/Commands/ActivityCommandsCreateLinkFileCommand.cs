/*
 * Offers activity elements a command, placed at position 700 and needing write access, that saves
 * the context activity as a link file by handing the context view-model and the deviance context
 * entity id to LinkCreatorService.TrySaveArtefactAsLinkFile.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
