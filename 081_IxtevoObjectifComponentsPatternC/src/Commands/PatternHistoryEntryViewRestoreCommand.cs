/*
 * Restores a pattern's history entry by handing its ElementHistoryEntryView to
 * RevisionService.RestoreRevision while a wait cursor is shown.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute the restore command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
	/// </summary>
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class PatternHistoryEntryViewRestoreCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternHistoryEntryViewModel>
	{
		/// <summary>
		/// Executes the restore command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
		/// </summary>
		public override void Execute(PatternHistoryEntryViewModel contextViewModel, object contextView)
		{
			// The finally block resets the cursor even if the restore throws, so a failure cannot
			// leave the wait cursor in place.
			try
			{
				// Set before the restore starts so the wait cursor covers the whole call.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PatternHistoryEntryViewModel));
				RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
