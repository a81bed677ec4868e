/*
 * Exports the revision behind a system context rule history entry. A wait cursor is shown during
 * the export and reset in a finally block. CanExecute enables the command only when
 * ExportImportRightsService reports the SxmiExport right, whatever the entry is.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Export element.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(300)]
    public class SystemContextRuleHistoryEntryViewExportCommand : ViewModelCommand<SystemContextRuleHistoryEntryViewModel>
    {
        /// <summary>
        /// The single export right this command checks for in CanExecute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <see cref="ViewModelCommand{ContextViewModel}.Execute(ContextViewModel, object)"/>
        public override void Execute(SystemContextRuleHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor is set inside the try, so the finally reset also runs if the override
                // itself throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalHistoryEntryViewModel));

                // The entry's ElementHistoryEntryView is the revision that RevisionService
                // exports.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <see cref="ViewModelCommand{ContextViewModel}.CanExecute(ContextViewModel)"/>
        public override bool CanExecute(SystemContextRuleHistoryEntryViewModel contextViewModel)
        {
            // The answer depends only on the user's rights; the contextViewModel argument plays no
            // part.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
