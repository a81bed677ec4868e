/*
 * Lets a custom element dialog open its linked source code file in Visual Studio Code, or return
 * file details for a download, both keyed by the dialog's SourceCodeId. The command is enabled
 * only when the base check passes and the dialog reports that it can open source code. Execute
 * does not call GetFileInfoForDownload, which is a separate entry point.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// the CustomElementDialogOpenSourceCodeFileCommand
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(1100)]
	public class CustomElementDialogOpenSourceCodeFileCommand : ViewModelCommand<CustomElementDialogModel>
	{
		public override void Execute(CustomElementDialogModel contextViewModel, object contextView)
		{
			ProductComponent.ProductViewModels.Services.FileProductService.OpenFileWithVisualStudioCode(contextViewModel.SourceCodeId, true);
		}

		public override bool CanExecute(CustomElementDialogModel contextViewModel)
		{
			 // The && short-circuits, so CanOpenSourceCode is read only after the base check has
			 // passed.
			 return base.CanExecute(contextViewModel) && contextViewModel.CanOpenSourceCode;
		}

		/// <summary>
		/// Gets the file info for download.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The FileInfoViewModel</returns>
		public FileInfoViewModel GetFileInfoForDownload(CustomElementDialogModel contextViewModel)
		{
			return ProductComponent.ProductViewModels.Services.DownloadService.GetFileInfoForDownload(contextViewModel.SourceCodeId);
		}
	}	
}
