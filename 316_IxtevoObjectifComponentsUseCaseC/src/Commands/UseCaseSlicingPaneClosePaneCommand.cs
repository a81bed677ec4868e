using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Command for closing UseCase-dialog. Supports WPF client.
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class UseCaseSlicingPaneClosePaneCommand : ViewModelCommand<UseCaseSlicingPaneModel>
	{
		/// <summary>
		/// Closes UseCase-dialog.
		/// </summary>
		/// <param name="contextViewModel">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		/// <param name="contextView">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		public override void Execute(UseCaseSlicingPaneModel contextViewModel, object contextView)
		{
			// The wait cursor is always reset in finally, even if closing a pane throws.
			CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				// Closes the panes that the document content host holds for this slicing pane.
				WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
			}
			finally
			{
				CursorService.ResetOverrideCursor();
			}
		}
	}
}
