/*
 * Opens the import error dialog held on the Excel import dialog model in the current view. The
 * import command sets that dialog from the service's import info and clears it to null before each
 * run.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[CommandPositionAttribute(2000)]
	[CommandRequiredAccessRightAttribute(AccessKind.Read)]
	public class ArtefactsFromExcelDialogShowArtefactsImportErrorDialogCommand : ViewModelCommand<ArtefactsFromExcelDialogModel>
	{
		public override void Execute(ArtefactsFromExcelDialogModel contextViewModel, object contextView)
		{
			var dialogModel = contextViewModel.ArtefactsImportErrorDialog;

			RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(dialogModel, contextView, null);
		}
	}
}
