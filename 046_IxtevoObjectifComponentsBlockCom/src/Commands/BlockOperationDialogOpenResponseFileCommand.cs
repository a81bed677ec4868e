using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Opens or downloads the chosen response file and needs only view rights, unlike the select
	/// commands, which need modify rights.
	/// </summary>
	[CommandPosition(1800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class BlockOperationDialogOpenResponseFileCommand : RiaFramework.RiaViewModel.Commands.ViewModelCommand<BlockOperationDialogModel>
	{
		/// <summary>
		/// Executes the specified context view model.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(BlockOperationDialogModel contextViewModel, object contextView)
		{
			// Passes the stored response id as it is; CanExecute gates this on CanOpenResponse.
			FileProductService.OpenFileWithVisualStudioCode(contextViewModel.ResponseId, true);
		}

		public FileInfoViewModel GetFileInfoForDownload(BlockOperationDialogModel contextViewModel)
		{
			// Download info is looked up by the same response id that Execute opens.
			return DownloadService.GetFileInfoForDownload(contextViewModel.ResponseId);
		}

		/// <summary>
		/// Determines whether this command can execute with the specified context view model.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
		public override bool CanExecute(BlockOperationDialogModel contextViewModel)
		{
			return base.CanExecute(contextViewModel) && contextViewModel.CanOpenResponse;
		}
	}
}
