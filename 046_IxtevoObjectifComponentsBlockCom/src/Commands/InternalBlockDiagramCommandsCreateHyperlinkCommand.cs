/*
 * Adds a command for InternalBlockDiagram entities, at position 900 and needing only Read access,
 * that passes its context view model and DevianceContextEntityId to LinkCreatorService to save a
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
	[CommandPosition(900), GenericeCommandForEntityType(typeof(InternalBlockDiagram)), CommandRequiredAccessRight(AccessKind.Read)]
	
	public class InternalBlockDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
	{	
		public override void Execute ( ViewModel contextViewModel, object contextView )
		{
			// The result of the Try call is ignored; nothing is checked before it runs.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
		}
	}
}
