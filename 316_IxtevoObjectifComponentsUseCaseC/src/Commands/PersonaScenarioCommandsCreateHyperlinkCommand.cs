/*
 * Adds a hyperlink command for persona scenarios. Like the other hyperlink commands, it hands the
 * current view model and DevianceContextEntityId to LinkCreatorService.TrySaveArtefactAsHyperlink
 * with null as the third argument. It needs only Read access and sits at position 800.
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
[CommandPosition(800)]
public class PersonaScenarioCommandsCreateHyperlinkCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, object contextView)
	{
			LinkCreatorService.TrySaveArtefactAsHyperlink( contextViewModel, DevianceContextEntityId, null );
	}
}
}
