/*
 * Restores a requirement to the revision behind a history row by passing its
 * ElementHistoryEntryView to RevisionService.RestoreRevision. Unlike the export and show commands
 * it needs Write access. The busy cursor is forced for the call and reset in finally, whether or
 * not the restore throws.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RequirementsWithHistoryRequirementRevisionViewRestoreCommand : ViewModelCommand<RequirementsWithHistoryRequirementRevisionViewModel>
	{
		public override void Execute(RequirementsWithHistoryRequirementRevisionViewModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(RequirementHistoryEntryViewModel));
				RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
