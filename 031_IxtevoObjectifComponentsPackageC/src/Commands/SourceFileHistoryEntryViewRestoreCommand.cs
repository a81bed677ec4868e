/*
 * Restores the revision behind a source file history entry under a busy cursor that is always
 * reset.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class SourceFileHistoryEntryViewRestoreCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<SourceFileHistoryEntryViewModel>
	{
		public override void Execute(SourceFileHistoryEntryViewModel contextViewModel, object contextView)
		{
			try
			{
				// Set before the restore; the finally block resets it even if RestoreRevision
				// throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(PackageDiagramHistoryEntryViewModel));
				RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
