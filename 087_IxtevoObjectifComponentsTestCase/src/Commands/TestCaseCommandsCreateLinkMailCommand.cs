/*
 * Adds a read-access test case command at position 2000 that creates a link mail for the current
 * artefact through LinkCreatorService.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(2000)]
	[GenericeCommandForEntityType(EntityNames.TestCase)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Passes the view model and DevianceContextEntityId from the base class. This command
			// does not inspect the outcome of the Try call.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
	}
}
