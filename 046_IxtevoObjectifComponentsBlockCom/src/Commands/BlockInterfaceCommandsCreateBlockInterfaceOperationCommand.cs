/*
 * Offers, on a BlockInterface, a command that creates a BlockInterfaceOperation through a dialog.
 * Before it runs, the context view model may redirect the create to another command, based on the
 * entity id, a type name and the modifier keys. Otherwise Execute builds a fresh dialog model for
 * the entity and shows it against the calling view.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Diagnostics.CodeAnalysis;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for Create Block Interface: Operation
	/// </summary>
	[
		CommandPosition(100)
		, GenericeCommandForEntityType(typeof(BlockInterface))
		, CommandCreatingTypes(typeof(BlockInterfaceOperation))
	]
	public class BlockInterfaceCommandsCreateBlockInterfaceOperationCommand : GenericCreateViewWithDialogCmd<BlockInterfaceOperationDialogModel>
	{
		public override bool IsViewModelCommandRedirected
		(
			ViewModel contextViewModel, 
			bool areModifierKeysPressed, 
			[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Signature defined in framework and thus can't be modified")] out IViewModelCommand redirectionCommand
		)
		{			
			// The literal type name and the modifier-key flag go unchanged to the extension, which
			// decides the redirection and fills redirectionCommand.
			return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "BlockInterfaceOperation", areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockInterfaceOperationDialogModel inputViewModel)
		{
			#pragma warning disable RECS0047
			bool executeAsync = base.GetExecuteAsync(contextViewModel, inputViewModel);
			#pragma warning restore RECS0047

			return executeAsync;
		}

		public override void Execute ( ViewModel contextViewModel, object contextView )
		{			
			// The dialog model is initialized for DevianceContextEntityId at this command's
			// DialogModelQueryDepth, with null as the third argument, and then shown against
			// contextView.
			BlockInterfaceOperationDialogModel dialogViewModel = ViewModelService.InitViewModel<BlockInterfaceOperationDialogModel>(DevianceContextEntityId, this.DialogModelQueryDepth, null);
			ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
		}
	}
}
