/*
 * Edits the aggregation behind a unique-part view through a dialog, at menu position 700 and
 * declared as needing read and write access. Execute queries the aggregation's dialog model and
 * copies it before the dialog opens. On confirmation it passes the edited model and that copy to
 * ClassAggregationLinkViewEditCommand.UpdateAggregation, then pushes the edit through the view
 * model service.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
	public class ClassAggregationUniquePartViewEditCommand : UpdateViewWithDialogCmd<ClassAggregationUniquePartViewModel, ClassDiagramAggregationDialogModel>
	{
		protected override bool GetExecuteAsync(ClassAggregationUniquePartViewModel contextViewModel, ClassDiagramAggregationDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassAggregationUniquePartViewModel contextViewModel, object contextView)
		{
			ClassDiagramAggregationDialogModel classDiagramAggregationDialogModel = ViewModelService.QueryViewModel<ClassDiagramAggregationDialogModel>(contextViewModel.Aggregation, 0);
			// The copy is taken before the dialog can change anything, so it keeps the pre-edit
			// values that UpdateAggregation receives.
			ClassDiagramAggregationDialogModel classDiagramAggregationDialogModel2 = classDiagramAggregationDialogModel.BuildCopy();
			// Users without write access get a read-only dialog.
			classDiagramAggregationDialogModel.IsReadOnly = !classDiagramAggregationDialogModel.HasWriteAccessKind;
			if (ViewModelService.ViewService.ShowDialog(classDiagramAggregationDialogModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, classDiagramAggregationDialogModel);
				ClassAggregationLinkViewEditCommand.UpdateAggregation(classDiagramAggregationDialogModel, classDiagramAggregationDialogModel2);
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, classDiagramAggregationDialogModel, executeAsync);
			}
			// This runs whether or not the dialog was confirmed, so a cancelled dialog also
			// releases its model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(classDiagramAggregationDialogModel, true);
		}
	}
}
