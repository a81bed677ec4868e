/*
 * Restores a custom element to a chosen history revision through RevisionService and keeps a wait
 * cursor up while it runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for restoring a revision
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(300)]
	public class CustomElementHistoryEntryViewRestoreCommand : ViewModelCommand<CustomElementHistoryEntryViewModel>
	{
		public override void Execute(CustomElementHistoryEntryViewModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockOperationHistoryEntryViewModel));

				RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				// This runs in the finally block, so the cursor override is lifted even when the
				// restore throws.
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
