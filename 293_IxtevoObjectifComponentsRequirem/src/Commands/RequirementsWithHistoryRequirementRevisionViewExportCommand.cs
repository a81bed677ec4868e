/*
 * Exports the revision behind a requirement history row by passing its ElementHistoryEntryView to
 * RevisionService.ExportRevision. A busy cursor is forced for RequirementHistoryEntryViewModel
 * during the export and reset in finally, so it is restored even if the export throws. The
 * exception itself is not caught.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class RequirementsWithHistoryRequirementRevisionViewExportCommand : ViewModelCommand<RequirementsWithHistoryRequirementRevisionViewModel>
	{

		/// <inheritdoc/>
		public override void Execute(RequirementsWithHistoryRequirementRevisionViewModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(RequirementHistoryEntryViewModel));
				RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
