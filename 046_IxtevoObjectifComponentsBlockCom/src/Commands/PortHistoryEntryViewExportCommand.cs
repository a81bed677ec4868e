/*
 * Exports the revision behind one port history entry through RevisionService while the cursor is
 * held in a wait state. The command is enabled only while the XmiExport right is granted.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command to export a historical PortHistoryEntryViewModel as XMI file.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PortHistoryEntryViewExportCommand : ViewModelCommand<PortHistoryEntryViewModel>
    {
        /// <summary>
        /// The single right that CanExecute checks.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.XmiExport;

        #region Execute/CanExecute

        public override void Execute(PortHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor even when the export throws, and the exception
            // still reaches the caller.
            try
            {
                // start clock processing
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PortHistoryEntryViewModel));
                // Only the entry's ElementHistoryEntryView is passed on; the export itself is done
                // by RevisionService.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                // end clock processing
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// contextViewModel is not used here, so enablement depends only on the rights service.
        /// </summary>
        public override bool CanExecute(PortHistoryEntryViewModel contextViewModel)
        {
            // check if necessary export rights are given in the current selection for the eff-project
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }

        #endregion Execute/CanExecute
    }
}
