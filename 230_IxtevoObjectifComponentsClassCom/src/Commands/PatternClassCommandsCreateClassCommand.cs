/*
 * Creates a class under a pattern through the create-with-dialog flow, using ClassDialogModel for
 * input and SystemClassViewModel for the result. The base constructor receives
 * "AdditionalChildren". Redirection is checked with the context's EntityId and the "Class" kind.
 * GetExecuteAsync and Execute only forward to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(100)]
	[CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	public class PatternClassCommandsCreateClassCommand : CreateViewWithDialogCmd<ViewModel, ClassDialogModel, SystemClassViewModel>
	{
		public PatternClassCommandsCreateClassCommand() :
			base("AdditionalChildren")
		{
		}

		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
						out IViewModelCommand redirectionCommand)
		{
			// The redirection check is for a create, keyed by the context's own EntityId together
			// with the "Class" kind string.
			return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId,
						"Class",
						areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, ClassDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Execute runs the base create flow, which shows the dialog and handles its result.
			base.Execute(contextViewModel, contextView);
		}
	}
}
