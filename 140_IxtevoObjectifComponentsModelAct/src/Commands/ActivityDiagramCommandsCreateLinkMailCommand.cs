/*
 * Offers activity diagrams a write-access command at position 1100 that creates a link mail
 * through LinkCreatorService.TryCreateLinkMail, passing the context view-model and the deviance
 * context entity id exactly as the activity-level link-mail command does.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(1100)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.ActivityDiagramEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
