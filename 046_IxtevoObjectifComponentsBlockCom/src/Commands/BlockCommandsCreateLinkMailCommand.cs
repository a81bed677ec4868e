/*
 * Adds a command for Block entities, at position 2300 and needing only Read access, that passes
 * its context view model and DevianceContextEntityId to LinkCreatorService to create a mail link.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for Create Mail Link
	/// </summary>
	[CommandPosition(2300), GenericeCommandForEntityType(typeof(Block)), CommandRequiredAccessRight(AccessKind.Read)]
	
	public class BlockCommandsCreateLinkMailCommand : GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{			
			// The result of the Try call is not used; any handling of a failed attempt stays
			// inside the service.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
		}
	}
}
