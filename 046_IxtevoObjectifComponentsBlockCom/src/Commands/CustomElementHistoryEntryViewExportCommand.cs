/*
 * Exports one revision from a custom element's history and shows a wait cursor while
 * RevisionService performs the export. Whether the command is available depends only on the user
 * holding the SxmiExport export/import right, not on the chosen entry.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using ExportImportRights = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for exporting a revision
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(400)]
	public class CustomElementHistoryEntryViewExportCommand : ViewModelCommand<CustomElementHistoryEntryViewModel>
	{
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
		public override void Execute(CustomElementHistoryEntryViewModel contextViewModel, object contextView)
		{
			try
			{
				// The override is undone in the finally block, so the wait cursor is reset even
				// when the export throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockOperationHistoryEntryViewModel));

				RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(CustomElementHistoryEntryViewModel contextViewModel)
		{
			// The same right check applies to every entry, because the context view model is not
			// part of the test.
			return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
		}
	}
}
