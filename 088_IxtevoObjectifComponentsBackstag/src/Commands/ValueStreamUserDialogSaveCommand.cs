/*
 * Saves the value stream user dialog by running the AssignUserToProject operation on the dialog
 * service. A busy cursor is held throughout, and the dialog model is removed from the view model
 * factory and prepared before the operation runs. Errors go to the error provider. The view is
 * closed and the cursor reset in finally, whether or not the save succeeded.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(1700)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class ValueStreamUserDialogSaveCommand
		: ExecuteCmd<ValueStreamUserDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamUserDialogService";
		protected override string OperationId => "AssignUserToProject";

		public override void Execute(ValueStreamUserDialogModel contextViewModel, object contextView)
		{
			try
			{
				RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy, typeof(ValueStreamUserDialogModel));
				RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

				contextViewModel.PrepareViewModelForSave();
				// The dialog model serves as both the context and the input, and the refresh list
				// is empty.
				RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<RiaFramework.RiaViewModel.ViewModel>());
			}
			catch (Exception exception)
			{
				RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
			}
			finally
			{
				RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
				RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
