/*
 * Adds a link-file command for persona scenarios. It calls
 * LinkCreatorService.TrySaveArtefactAsLinkFile with the current view model,
 * DevianceContextEntityId and null. It needs only Read access and sits at position 700, 100 below
 * the persona scenario hyperlink command.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
[GenericeCommandForEntityType(typeof(PersonaScenario))]
[CommandRequiredAccessRight(AccessKind.Read)]
[CommandPosition(700)]
public class PersonaScenarioCommandsCreateLinkFileCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, object contextView)
	{
			LinkCreatorService.TrySaveArtefactAsLinkFile( contextViewModel, DevianceContextEntityId, null );
	}
}
}
