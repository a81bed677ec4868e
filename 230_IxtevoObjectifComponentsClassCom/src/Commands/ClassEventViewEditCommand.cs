/*
 * Shows the class event dialog for an event view, declared as needing read and write access. The
 * dialog opens read-only for users without write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
	public class ClassEventViewEditCommand : UpdateViewWithDialogCmd<ClassEventViewModel, ClassEventDialogModel>
	{
		protected override bool GetExecuteAsync(ClassEventViewModel contextViewModel, ClassEventDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassEventViewModel contextViewModel, object contextView)
		{
			// The dialog model is queried by the event's entity id at the base
			// DialogModelQueryDepth.
			ClassEventDialogModel classEventDialogModel = ViewModelService.QueryViewModel<ClassEventDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			classEventDialogModel.IsReadOnly = !classEventDialogModel.HasWriteAccessKind;
			// The dialog result is not used, and no update follows here.
			ViewModelService.ViewService.ShowDialog(classEventDialogModel, contextView);
		}
	}
}
