/*
 * Registers four link-file commands, for use cases, use case diagrams, personas and actors, built
 * the same way as the hyperlink commands but calling LinkCreatorService.TrySaveArtefactAsLinkFile
 * instead. Each forwards the current view model and DevianceContextEntityId with null as the third
 * argument, and each needs only Read access. Their positions (2100, 800, 700, 700) sit 100 below
 * the matching hyperlink commands (2200, 900, 800, 800).
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [GenericeCommandForEntityType(typeof(IUseCase))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(2100)]
    public class UseCaseCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			// contextView is ignored, and Execute does not look at any outcome of the call, so the
			// command itself has no failure path.
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }

    [GenericeCommandForEntityType(typeof(UseCaseDiagram))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(800)]
    public class UseCaseDiagramCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }

    [GenericeCommandForEntityType(typeof(Persona))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(700)]
    public class PersonaCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }

    /// <summary>
    /// Persona and actor both take position 700, so only GenericeCommandForEntityType separates
    /// them.
    /// </summary>
    [GenericeCommandForEntityType(typeof(IActor))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(700)]
    public class ActorCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
