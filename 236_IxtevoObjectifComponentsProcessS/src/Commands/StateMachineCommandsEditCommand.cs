/*
 * Opens the state machine edit dialog for state machine entities through the generic
 * update-with-dialog base, requiring only read access. The Execute and GetExecuteAsync overrides
 * only defer to the base. SetupDialog runs the base setup first and then makes the dialog
 * read-only when the user lacks write access.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Edits the state machine
	/// </summary>
	[CommandPosition(200)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class StateMachineCommandsEditCommand : GenericUpdateViewWithDialogCmd<ProcessStateMachineDialogModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(
			ViewModel contextViewModel,
			ProcessStateMachineDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <inheritdoc />
		protected override void SetupDialog(
			ViewModel contextViewModel,
			ProcessStateMachineDialogModel dialogModel)
		{
			// The base setup runs first, so the read-only flag set below is the last change made
			// to the dialog before it is shown.
			base.SetupDialog(contextViewModel, dialogModel);
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}

		#endregion
	}
}
