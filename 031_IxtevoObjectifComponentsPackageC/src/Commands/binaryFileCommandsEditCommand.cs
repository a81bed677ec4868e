/*
 * Edits a binary file as the default command, requiring write access. It runs the generic
 * update-with-dialog flow on a BinaryFileDialogModel and, after the base setup, marks the dialog
 * read-only when the model reports no write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[GenericeCommandForEntityType(typeof(Objectif.Components.EntityComponent.Entities.BinaryFile))]
	[CommandRequiredAccessRight(AccessKind.Write)]
	[DefaultCommand]
	[CommandPosition(100)]
	public class BinaryFileCommandsEditCommand : GenericUpdateViewWithDialogCmd<BinaryFileDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, BinaryFileDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

        public override void Execute(ViewModel contextViewModel, object contextView)
		{
		    base.Execute( contextViewModel, contextView );
		}

	   protected override void SetupDialog(ViewModel contextViewModel, BinaryFileDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
		    // This runs after base.SetupDialog, so HasWriteAccessKind is read once the base setup
		    // is done, and the dialog is read-only exactly when that flag is false.
		    dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
		}
	}
}
