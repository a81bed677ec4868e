/*
 * Adds a command for Block entities, at position 2100 and needing only Read access, that hands its
 * context view model and DevianceContextEntityId to LinkCreatorService to save the artefact as a
 * link file.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for Create link file
	/// </summary>
	[CommandPosition(2100), GenericeCommandForEntityType(typeof(Block)), CommandRequiredAccessRight(AccessKind.Read)]
	
	public class BlockCommandsCreateLinkFileCommand : GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{	          
			// Whatever the Try call reports is discarded; the command adds no checks of its own.
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
		}
	}
}
