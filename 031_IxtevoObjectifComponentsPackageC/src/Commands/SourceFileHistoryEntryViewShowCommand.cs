/*
 * Shows the source file stored in a history entry as a read-only dialog, and is offered only when
 * the session creates revisions.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class SourceFileHistoryEntryViewShowCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<SourceFileHistoryEntryViewModel>
	{
		public override void Execute(SourceFileHistoryEntryViewModel contextViewModel, object contextView)
		{
			// The dialog is queried from the history entry at depth 0 and made read-only before it
			// is shown.
			SourceFileDialogModel dialog =
				Ixtevo.RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<SourceFileDialogModel>(contextViewModel, 0, null);
			dialog.IsReadOnly = true;
			// The callback removes the dialog from the factory when it closes, whatever the dialog
			// result.
			Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel,
				 dialogResult =>
				 {
					 ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true);
				 });

		}

		public override bool CanExecute(SourceFileHistoryEntryViewModel contextViewModel)
		{
			// The cast assumes SessionInfo is an ObjectifSessionInfo; any other type throws
			// InvalidCastException instead of returning false.
			return base.CanExecute(contextViewModel)
				&& ((ObjectifSessionInfo)Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo).CreateRevisions;
		}
	}
}
