/*
 * Opens the class event dialog for an event shown in a diagram class node. Unlike
 * ClassEventViewEditCommand, it declares no access right and never sets the dialog read-only.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(600)]
	public class ClassNodeClassEventViewEditCommand : UpdateViewWithDialogCmd<ClassNodeClassEventViewModel, ClassEventDialogModel>
	{
		protected override bool GetExecuteAsync(ClassNodeClassEventViewModel contextViewModel, ClassEventDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassNodeClassEventViewModel contextViewModel, object contextView)
		{
			ClassEventDialogModel classEventDialogModel = ViewModelService.QueryViewModel<ClassEventDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			// The dialog result is ignored, and no update call follows.
			ViewModelService.ViewService.ShowDialog(classEventDialogModel, contextView);
		}
	}
}
