/*
 * Exports the revision held by a test case history entry and shows a wait cursor while the export
 * runs. CanExecute enables the command only when the user has SXMI export rights.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class TestCaseHistoryEntryViewExportCommand : ViewModelCommand<TestCaseHistoryEntryViewModel>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        public override void Execute(TestCaseHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TestCaseHistoryEntryViewModel));
                // The finally block resets the cursor even if ExportRevision throws.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(TestCaseHistoryEntryViewModel contextViewModel)
        {
            // Availability depends only on the global export/import rights. The history entry
            // passed in is not inspected.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
