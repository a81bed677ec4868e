using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Restore for history entry of package dialog
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageHistoryEntryViewRestoreCommand : ViewModelCommand<PackageHistoryEntryViewModel>
    {
        /// <summary>
        /// Restores the corresponding revision of the package
        /// </summary>
        /// <param name="contextViewModel">The PackageHistoryEntryViewModel context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageHistoryEntryViewModel contextViewModel, Object contextView)
        {
            // The wait cursor is set inside try so the finally always resets it, even when the
            // restore throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageHistoryEntryViewModel));
                // The entry's history view identifies which revision is restored; the work is
                // delegated entirely to the revision service.
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
