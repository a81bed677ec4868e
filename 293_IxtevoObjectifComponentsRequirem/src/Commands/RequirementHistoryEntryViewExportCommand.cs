/*
 * Exports the revision held by a requirement history entry while a wait cursor is shown. The
 * command is offered only when ExportImportRightsService confirms the SXMI export right.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.List)]
    [CommandPosition(400)]
    public class RequirementHistoryEntryViewExportCommand : ViewModelCommand<RequirementHistoryEntryViewModel>
    {
        /// <summary>
        /// The single export right that CanExecute checks.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        #region Overrides of ViewModelCommand<RequirementHistoryEntryViewModel>

        public override void Execute(RequirementHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // Setting the cursor inside the try lets the finally block reset it even if
                // ExportRevision throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(RequirementHistoryEntryViewModel contextViewModel)
        {
            // Availability rests only on the export right; the context view model is not
            // consulted.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }

        #endregion
    }
}
