/*
 * Opens the delegate dialog for a delegate shown in a diagram class node. The dialog model is
 * queried by entity id, and no read-only flag is set.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(600)]
	public class ClassNodeDelegateViewEditCommand : UpdateViewWithDialogCmd<ClassNodeDelegateViewModel, DelegateDialogModel>
	{
		protected override bool GetExecuteAsync(ClassNodeDelegateViewModel contextViewModel, DelegateDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassNodeDelegateViewModel contextViewModel, object contextView)
		{
			DelegateDialogModel delegateDialogModel = ViewModelService.QueryViewModel<DelegateDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			// The dialog result is discarded, and no update follows.
			ViewModelService.ViewService.ShowDialog(delegateDialogModel, contextView);
		}
	}
}
