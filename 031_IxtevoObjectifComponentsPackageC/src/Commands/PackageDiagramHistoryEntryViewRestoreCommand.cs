using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Restore for history entry of package diagram
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageDiagramHistoryEntryViewRestoreCommand : ViewModelCommand<PackageDiagramHistoryEntryViewModel>
    {
        /// <summary>
        /// Restores the corresponding revision of the package diagram
        /// </summary>
        /// <param name="contextViewModel">PackageDiagramHistoryEntryViewModel context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageDiagramHistoryEntryViewModel contextViewModel, Object contextView)
        {
            // The wait cursor is set inside try so the finally always resets it, even when the
            // restore throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageDiagramHistoryEntryViewModel));
                // The entry's history view identifies which diagram revision is restored.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
