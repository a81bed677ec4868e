/*
 * Adds a command, available in a PatternViewModel context at position 100, that creates a
 * BlockOperationViewModel through a BlockOperationDialogModel dialog. The constructor hands the
 * base the "AdditionalChildren" name, and redirection is left to the shared create-command helper.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(100)]
	[CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	public class PatternBlockOperationCommandsCreateBlockOperationCommand : CreateViewWithDialogCmd<ViewModel,BlockOperationDialogModel,BlockOperationViewModel>
	{
		public PatternBlockOperationCommandsCreateBlockOperationCommand() : base("AdditionalChildren")
		{
		}

		/// <summary>
		/// The decision comes from DefaultCommandExtension, given the context's EntityId, the
		/// "BlockOperation" kind and the modifier-key state. contextViewModel is dereferenced
		/// directly, so it must not be null here.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel,
				(contextViewModel).EntityId, "BlockOperation",
				areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockOperationDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
