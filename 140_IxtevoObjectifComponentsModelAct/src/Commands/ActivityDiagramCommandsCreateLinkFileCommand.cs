/*
 * Offers activity diagrams a write-access command at position 900 that saves the diagram as a link
 * file through LinkCreatorService.TrySaveArtefactAsLinkFile, passing the context view-model and
 * the deviance context entity id exactly as the activity-level link-file command does.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(900)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
