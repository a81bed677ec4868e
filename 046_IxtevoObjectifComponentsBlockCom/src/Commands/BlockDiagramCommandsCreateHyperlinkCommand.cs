/*
 * Adds a command for BlockDiagram entities, at position 900 and needing only Read access, that
 * forwards its context view model and DevianceContextEntityId to LinkCreatorService to save a
 * hyperlink.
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
	[CommandPosition(900), GenericeCommandForEntityType(typeof(BlockDiagram)), CommandRequiredAccessRight(AccessKind.Read)]
	
	public class BlockDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{
			// The result of the Try call is discarded, and no checks are made before the call.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
		}
	}
}
