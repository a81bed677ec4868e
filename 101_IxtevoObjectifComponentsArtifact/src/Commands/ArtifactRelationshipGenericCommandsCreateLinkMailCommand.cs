/*
 * Context-menu command for artifact relationship entities, listed at position 700 and needing read
 * access, that asks the link creator service to create a link mail for the selected artifact.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")]
    [GenericCommandContextMenuBehavior]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ArtifactRelationshipGenericCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The inherited entity id is forwarded as is, with null as the third argument, and the
            // outcome is not checked here.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
        }
	}
}
