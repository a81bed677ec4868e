/*
 * Adds a command for Block entities, at position 2200 and needing only Read access, that passes
 * its context view model and DevianceContextEntityId to LinkCreatorService to save a hyperlink.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for Create Hyperlink
	/// </summary>
	[
		CommandPosition(2200)
		, GenericeCommandForEntityType(typeof(Block))
		, CommandRequiredAccessRight(AccessKind.Read)
	]
	public class BlockCommandsCreateHyperlinkCommand: GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{			
			// The result of the Try call is ignored, and the command does no checks of its own
			// before making it.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
		}
	}
}
