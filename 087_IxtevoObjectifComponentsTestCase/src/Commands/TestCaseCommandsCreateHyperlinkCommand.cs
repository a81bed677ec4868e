/*
 * Adds a read-access test case command at position 1900 that saves the current artefact as a
 * hyperlink through LinkCreatorService.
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
	[CommandPosition(1900)]
	[GenericeCommandForEntityType(EntityNames.TestCase)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseCommandsCreateHyperlinkCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Passes the view model together with DevianceContextEntityId from the
			// GenericViewModelCommand base. The result of the Try call is not checked here, so
			// nothing is shown from this command when it fails.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
		}
	}
}
