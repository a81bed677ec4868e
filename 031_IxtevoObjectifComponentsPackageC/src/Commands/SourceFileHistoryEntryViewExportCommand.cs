/*
 * Exports the revision behind a source file history entry, showing a busy cursor while the export
 * runs.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(400)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class SourceFileHistoryEntryViewExportCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<SourceFileHistoryEntryViewModel>
	{
		/// <summary>
		/// The export right checked in CanExecute.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

		public override void Execute(SourceFileHistoryEntryViewModel contextViewModel, object contextView)
		{
			try
			{
				// The busy cursor override is set before the export and removed in finally, so an
				// exception during export still restores the cursor.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(PackageDiagramHistoryEntryViewModel));
				RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(SourceFileHistoryEntryViewModel contextViewModel)
		{
			// Only the SXMI export right is checked; neither the context nor base.CanExecute is
			// consulted.
			return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
		}
	}
}
