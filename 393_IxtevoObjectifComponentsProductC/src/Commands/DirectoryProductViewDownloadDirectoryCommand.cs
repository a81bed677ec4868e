using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Downloads the contents of the directory to local storage 
	/// </summary>
	[CommandPosition(2400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class DirectoryProductViewDownloadDirectoryCommand
		: ViewModelCommand<DirectoryProductViewModel>
	{
		/// <inheritdoc />
		public override void Execute(DirectoryProductViewModel contextViewModel, object contextView)
		{
			// The same download the generic get-directory command runs for a directory product.
			Services.DirectoryProductService.GetDirectory(contextViewModel.EntityId, contextViewModel, contextView);
		}
	}

}
