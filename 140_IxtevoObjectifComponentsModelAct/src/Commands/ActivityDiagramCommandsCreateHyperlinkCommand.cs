/*
 * Offers activity diagrams a write-access command at position 1000 that passes the context
 * view-model and the deviance context entity id to LinkCreatorService.TrySaveArtefactAsHyperlink,
 * the same call the activity-level hyperlink command makes, so both kinds of element reach one
 * service path.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(1000)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }
}
