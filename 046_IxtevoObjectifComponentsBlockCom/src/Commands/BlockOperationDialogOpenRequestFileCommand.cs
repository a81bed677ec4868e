/*
 * Opens the file that the block operation dialog references through RequestId, or fetches its
 * download info. The command is available only while the dialog reports that the request can be
 * opened.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(1900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class BlockOperationDialogOpenRequestFileCommand : RiaFramework.RiaViewModel.Commands.ViewModelCommand<BlockOperationDialogModel>
	{
		public override void Execute(BlockOperationDialogModel contextViewModel, object contextView)
		{
			FileProductService.OpenFileWithVisualStudioCode(contextViewModel.RequestId, true);
		}

		public FileInfoViewModel GetFileInfoForDownload(BlockOperationDialogModel contextViewModel)
		{
			// Uses the same RequestId as Execute, so opening and downloading always target one
			// file.
			return DownloadService.GetFileInfoForDownload(contextViewModel.RequestId);
		}

		public override bool CanExecute(BlockOperationDialogModel contextViewModel)
		{
			// Both checks must pass, and && skips reading CanOpenRequest once the base check
			// fails.
			return base.CanExecute(contextViewModel) && contextViewModel.CanOpenRequest;
		}
	}
}
