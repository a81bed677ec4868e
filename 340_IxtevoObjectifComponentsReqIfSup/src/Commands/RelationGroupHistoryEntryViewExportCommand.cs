using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Exports revision as sxmi.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RelationGroupHistoryEntryViewExportCommand : ViewModelCommand<RelationGroupHistoryEntryViewModel>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(RelationGroupHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RelationGroupHistoryEntryViewModel));
                // Export runs synchronously under the wait cursor, which finally resets even on
                // failure.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Determines whether this instance can execute the specifued context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <returns>Flag, indicating if the execute method could executed without exceptions.</returns>
        public override bool CanExecute(RelationGroupHistoryEntryViewModel contextViewModel)
        {
            // Only the export right decides availability; base checks are not consulted.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
