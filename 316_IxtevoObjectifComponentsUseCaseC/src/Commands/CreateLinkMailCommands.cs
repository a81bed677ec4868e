/*
 * Registers four link-mail commands, for use cases, use case diagrams, personas and actors. Each
 * calls LinkCreatorService.TryCreateLinkMail with the current view model, DevianceContextEntityId
 * and null as the third argument. Like the hyperlink and link-file commands, they need only Read
 * access and keep no state. Their positions (2300, 1000, 900, 900) sit 100 above the matching
 * hyperlink commands (2200, 900, 800, 800).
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
    [CommandPosition(2300)]
    public class UseCaseCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The mail variant takes the same three arguments as the two save methods, so the
            // three command families differ only in the service method they call and their
            // position.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,null);
        }
    }

    [GenericeCommandForEntityType(typeof(UseCaseDiagram))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1000)]
    public class UseCaseDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,null);
        }
    }

    [GenericeCommandForEntityType(typeof(Persona))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class PersonaCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,null);
        }
    }

    /// <summary>
    /// Actor shares position 900 with persona, so the entity type alone decides which class
    /// applies.
    /// </summary>
    [GenericeCommandForEntityType(typeof(IActor))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class ActorCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,null);
        }
    }
}
