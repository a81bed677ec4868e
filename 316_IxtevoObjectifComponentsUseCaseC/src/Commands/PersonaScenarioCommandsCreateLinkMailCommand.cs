/*
 * Adds a link-mail command for persona scenarios that calls LinkCreatorService.TryCreateLinkMail
 * with the current view model, DevianceContextEntityId and null. It needs only Read access and
 * keeps no state. At position 900, it sits above the persona scenario hyperlink (800) and
 * link-file (700) commands.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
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
[CommandPosition(900)]
public class PersonaScenarioCommandsCreateLinkMailCommand : GenericViewModelCommand
{
	public override void Execute(ViewModel contextViewModel, object contextView)
	{
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,null);
	}
}
}
