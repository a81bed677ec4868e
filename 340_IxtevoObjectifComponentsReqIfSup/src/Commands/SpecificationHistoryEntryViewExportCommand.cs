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
    public class SpecificationHistoryEntryViewExportCommand : ViewModelCommand<SpecificationHistoryEntryViewModel>
    {
        /// <summary>
        /// Export is gated by this export-import right rather than by the read access attribute
        /// alone.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SpecificationHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SpecificationHistoryEntryViewModel));
                // The cursor stays in the wait state for the whole export and is reset in finally
                // on success or failure.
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
        public override bool CanExecute(SpecificationHistoryEntryViewModel contextViewModel)
        {
            // Does not call base.CanExecute, so only the export-import right decides whether
            // export is offered.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
