/*
 * Creates an uninterpreted text field for a source file and records it in the file's item list.
 * Execute shows the text field dialog, inserts the confirmed field into UninterpretedTextFields,
 * then builds a FileItemViewModel pointing at the new field and inserts it into SourceFileItems.
 * Cancelling the dialog inserts nothing.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(600)]
	public class SourceFileViewCreateUTFCommand : CreateViewWithDialogCmd<SourceFileViewModel, UninterpretedTextFieldDialogModel, UninterpretedTextFieldViewModel>
	{
		public SourceFileViewCreateUTFCommand()
			: base("UninterpretedTextFields")
		{
		}

		protected override bool GetExecuteAsync(SourceFileViewModel contextViewModel, UninterpretedTextFieldDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
			UninterpretedTextFieldDialogModel dialogModel = ViewModelService.InitViewModel<UninterpretedTextFieldDialogModel>(contextViewModel, DialogModelQueryDepth);

			if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);

				// The field must be inserted and returned first, since the file item copies its
				// entity id, stereotype and name.
				UninterpretedTextFieldViewModel textFieldViewModel = ViewModelService.InsertViewModelAndQueryResult<UninterpretedTextFieldViewModel>(contextViewModel, dialogModel, "UninterpretedTextFields", 0, executeAsync);

				FileItemViewModel fileItemViewModel = new FileItemViewModel();
				fileItemViewModel.InitNew(contextViewModel.EntityId, contextViewModel);

				fileItemViewModel.StereoTypeId = textFieldViewModel.StereoTypeId;
				fileItemViewModel.ElementId = textFieldViewModel.EntityId;
				fileItemViewModel.Name = textFieldViewModel.Name;
				// Appends the item after the existing ones, e.g. position 2 when the file already
				// holds two items.
				fileItemViewModel.Position = contextViewModel.SourceFileItems.Count;

				ViewModelService.InsertViewModelAndQueryResult<FileItemViewModel>(contextViewModel, fileItemViewModel, "SourceFileItems", 0, true);
			}
		}
	}
}
