/*
 * Shows the delegate dialog for a delegate view, declared as needing read and write access. The
 * dialog opens read-only when the user lacks write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
	public class DelegateViewEditCommand : UpdateViewWithDialogCmd<DelegateViewModel, DelegateDialogModel>
	{
		protected override bool GetExecuteAsync(DelegateViewModel contextViewModel, DelegateDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(DelegateViewModel contextViewModel, object contextView)
		{
			// The dialog model is queried by entity id at the base DialogModelQueryDepth.
			DelegateDialogModel delegateDialogModel = ViewModelService.QueryViewModel<DelegateDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			delegateDialogModel.IsReadOnly = !delegateDialogModel.HasWriteAccessKind;
			// The dialog result is not used, and no update follows.
			ViewModelService.ViewService.ShowDialog(delegateDialogModel, contextView);
		}
	}
}
