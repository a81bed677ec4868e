using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Export for history entry of package dialog
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PackageHistoryEntryViewExportCommand : ViewModelCommand<PackageHistoryEntryViewModel>
    {
        /// <summary>
        /// Export needs SXMI export rights in addition to the read access required by the
        /// attribute.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        /// <summary>
        /// Exports the corresponding revision of the package
        /// </summary>
        /// <param name="contextViewModel">The PackageHistoryEntryViewModel context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageHistoryEntryViewModel contextViewModel, Object contextView)
        {
            // The wait cursor is set inside try so the finally always resets it, even when the
            // export throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageHistoryEntryViewModel));
                // The entry's history view identifies which revision is exported.
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Export command is only available if the required rights are set
        /// </summary>
        /// <param name="contextViewModel">The PackageHistoryEntryViewModel context</param>
        /// <returns>True if the required rights are set</returns>
        public override Boolean CanExecute(PackageHistoryEntryViewModel contextViewModel)
        {
            // Availability depends only on export rights; the entry itself and the revisions
            // setting are not checked.
            return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }
    }
}
