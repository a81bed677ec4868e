/*
 * Edit command for BlockValueType elements. It relies on the generic update-with-dialog base to
 * open a BlockValueTypeDialogModel for the context element, and makes that dialog read-only when
 * the dialog model lacks write access. Redirection to another command is decided by the context
 * view model's extension method, using the entity held in DevianceContextEntityId.
 */
#region Using Directives
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Bound to the BlockValueType entity type at position 100 and marked as the default command;
	/// the required access right is Read and Write combined as flags.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
	[CommandPosition(100)]
	[DefaultCommand]
	[CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
	public class BlockValueTypeCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockValueTypeDialogModel>
	{
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// The redirect check is keyed on DevianceContextEntityId rather than on the view
			// model's own entity; the modifier-key state and the out command are passed through
			// unchanged.
			return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockValueTypeDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ViewModel contextViewModel, BlockValueTypeDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

			// Runs after the base setup; when HasWriteAccessKind is false the dialog opens
			// read-only, otherwise IsReadOnly keeps whatever value the base left.
			if (!dialogModel.HasWriteAccessKind)
				dialogModel.IsReadOnly = true;
		}
	}
}
