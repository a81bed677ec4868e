/*
 * Edits a state node through a ProcessStateNodeDialogModel dialog and opens that dialog read-only
 * when the node's semantic element lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(900)]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineStateNodeViewEditCommand : UpdateViewWithDialogCmd<ProcessStateMachineStateNodeViewModel,
		ProcessStateNodeDialogModel>
	{
		/// <summary>
		/// Execute and GetExecuteAsync forward unchanged to UpdateViewWithDialogCmd.
		/// </summary>
		public override void Execute(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override bool GetExecuteAsync(ProcessStateMachineStateNodeViewModel contextViewModel,
			ProcessStateNodeDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		protected override void SetupDialog(ProcessStateMachineStateNodeViewModel contextViewModel, ProcessStateNodeDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

			// Runs after base.SetupDialog and reads HasWriteAccessKind from the semantic element
			// itself; a dialog with no semantic element is left as the base prepared it.
			if (dialogModel.SemanticElement != null && !dialogModel.SemanticElement.HasWriteAccessKind)
			{
				dialogModel.SemanticElement.IsReadOnly = true;
			}
		}
	}
}
