/*
 * Context-menu command for artifact relationship entities, listed at position 500 and needing read
 * access, that asks the link creator service to save the selected artifact as a link file.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")]
    [GenericCommandContextMenuBehavior]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ArtifactRelationshipGenericCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The inherited entity id is forwarded as is, with null as the third argument, and the
            // outcome of the call is not checked here.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
	}
}
