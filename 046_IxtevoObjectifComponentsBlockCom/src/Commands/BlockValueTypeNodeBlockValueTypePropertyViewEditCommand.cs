/*
 * Opens the value type property dialog for editing from a value type node. The dialog is switched
 * to read-only when the dialog model reports no write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Write), CommandPosition(500)]
	public class BlockValueTypeNodeBlockValueTypePropertyViewEditCommand : UpdateViewWithDialogCmd<BlockValueTypeNodeBlockValueTypePropertyViewModel, BlockValueTypePropertyDialogModel>
	{
		protected override bool GetExecuteAsync(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, BlockValueTypePropertyDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected override void SetupDialog(BlockValueTypeNodeBlockValueTypePropertyViewModel contextViewModel, BlockValueTypePropertyDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// The base setup runs first so that HasWriteAccessKind reflects the loaded dialog
			// before it is checked.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
