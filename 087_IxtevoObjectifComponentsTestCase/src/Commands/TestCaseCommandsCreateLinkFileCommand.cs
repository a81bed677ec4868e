/*
 * Adds a read-access test case command at position 1800 that saves the current artefact as a link
 * file through LinkCreatorService.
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
	[CommandPosition(1800)]
	[GenericeCommandForEntityType(EntityNames.TestCase)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseCommandsCreateLinkFileCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Passes DevianceContextEntityId from the base class along with the view model. The
			// result of the Try call is ignored, so this command shows no outcome of its own.
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
	}
}
