/*
 * History-entry command that exports the revision behind a SpecHierarchy history entry while a
 * wait cursor is shown. Whether the command is available depends only on the user holding the
 * SxmiExport export/import right, whatever entry is selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyHistoryEntryViewExportCommand.
    /// <see cref="SpecHierarchyHistoryEntryViewExportCommand"/>
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecHierarchyHistoryEntryViewExportCommand : ViewModelCommand<SpecHierarchyHistoryEntryViewModel>
    {
        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewExportCommand.</summary>
        /// <param name="contextViewModel">ContextViewModel of the ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewExportCommand.</param>
        /// <param name="contextView">ContextView of the ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewExportCommand.</param>
        public override void Execute(SpecHierarchyHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor override is tied to the history entry view model type and is reset in
                // finally, so a failed export still restores the cursor while its exception
                // propagates to the caller.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SpecHierarchyHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This is the single right that CanExecute checks; changing it changes who may export from
        /// every history entry.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewExportCommand.
        /// </param>
        public override bool CanExecute(SpecHierarchyHistoryEntryViewModel contextViewModel)
        {
            // Neither the context view model nor the base CanExecute is consulted, so only the
            // export right decides.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
