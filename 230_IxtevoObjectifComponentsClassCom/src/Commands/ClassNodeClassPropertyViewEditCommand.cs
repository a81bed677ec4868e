/*
 * Opens the class property dialog for a property shown in a diagram class node. The dialog model
 * is queried by entity id, and no read-only flag or access attribute is applied.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(600)]
	public class ClassNodeClassPropertyViewEditCommand : UpdateViewWithDialogCmd<ClassNodeClassPropertyViewModel, ClassPropertyDialogModel>
	{
		protected override bool GetExecuteAsync(ClassNodeClassPropertyViewModel contextViewModel, ClassPropertyDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassNodeClassPropertyViewModel contextViewModel, object contextView)
		{
			ClassPropertyDialogModel classPropertyDialogModel = ViewModelService.QueryViewModel<ClassPropertyDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
			// The dialog's return value is not used here.
			ViewModelService.ViewService.ShowDialog(classPropertyDialogModel, contextView);
		}
	}
}
