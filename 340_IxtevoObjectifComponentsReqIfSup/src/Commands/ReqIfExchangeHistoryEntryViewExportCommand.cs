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
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReqIfExchangeHistoryEntryViewExportCommand : ViewModelCommand<ReqIfExchangeHistoryEntryViewModel>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ReqIfExchangeHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ReqIfExchangeHistoryEntryViewModel));
                // Exports the selected revision while the wait cursor is shown.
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
        public override bool CanExecute(ReqIfExchangeHistoryEntryViewModel contextViewModel)
        {
            // Availability depends only on the export right, not on base.CanExecute.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
