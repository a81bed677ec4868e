/*
 * Adds a command for BlockDiagram entities, at position 1000 and needing only Read access, that
 * forwards its context view model and DevianceContextEntityId to LinkCreatorService to create a
 * mail link.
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
	[CommandPosition(1000), GenericeCommandForEntityType(typeof(BlockDiagram)), CommandRequiredAccessRight(AccessKind.Read)]
	
	public class BlockDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{			
			// Whatever the Try call reports is ignored; the command adds no checks around it.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
		}
	}
}
