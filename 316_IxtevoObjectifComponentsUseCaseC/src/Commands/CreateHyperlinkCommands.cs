/*
 * Registers four hyperlink commands, one each for use cases, use case diagrams, personas and
 * actors. Each passes the current view model and DevianceContextEntityId to
 * LinkCreatorService.TrySaveArtefactAsHyperlink, with null as the third argument. The classes
 * differ only in the entity type given to GenericeCommandForEntityType and in their
 * CommandPosition value. All four need only Read access and keep no state between calls.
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
    [CommandPosition(2200)]
    public class UseCaseCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			// contextView is not used: the service gets only the view model and the context entity
			// id. Execute does not look at any outcome of the call.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }

    [GenericeCommandForEntityType(typeof(UseCaseDiagram))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class UseCaseDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }

    [GenericeCommandForEntityType(typeof(Persona))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(800)]
    public class PersonaCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }

    /// <summary>
    /// Actor and persona commands both use position 800, so in this file only their entity type
    /// tells them apart.
    /// </summary>
    [GenericeCommandForEntityType(typeof(IActor))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(800)]
    public class ActorCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
