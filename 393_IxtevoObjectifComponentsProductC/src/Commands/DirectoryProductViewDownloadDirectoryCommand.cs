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
	}

}
