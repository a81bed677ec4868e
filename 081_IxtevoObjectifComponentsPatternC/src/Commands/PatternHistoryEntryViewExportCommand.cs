using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to execute the export command for <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/> in the history dialog.
	/// </summary>
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class PatternHistoryEntryViewExportCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternHistoryEntryViewModel>
	{
		/// <summary>
		/// Export needs only the export right; import rights are not required.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
		
		/// <summary>
		/// Executes the export command for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
		/// </summary>
		public override void Execute(PatternHistoryEntryViewModel contextViewModel, object contextView)
		{
			// The wait cursor covers the export call and is reset in finally, also when the export
			// throws.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PatternHistoryEntryViewModel));
				// The export reads the entry's underlying history view.
				RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		
		/// <summary>
		/// Checks whether the export command is executable.
		/// </summary>
		/// <returns>Returns <c>true</c> if command can be executed otherwise <c>false</c>.</returns>
		public override bool CanExecute(PatternHistoryEntryViewModel contextViewModel)
		{
			// The base check is not called, so availability depends only on the user's export
			// rights, not on the history entry or session revision setting.
			return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
		}
	}
}
