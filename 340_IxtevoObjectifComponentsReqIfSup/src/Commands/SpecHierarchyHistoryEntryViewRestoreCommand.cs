/*
 * Write-access history-entry command that restores the revision stored in a SpecHierarchy history
 * entry through RevisionService, showing a wait cursor while it runs. There is no CanExecute
 * override here, so availability comes from the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyHistoryEntryViewRestoreCommand.
    /// <see cref="SpecHierarchyHistoryEntryViewRestoreCommand"/>
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SpecHierarchyHistoryEntryViewRestoreCommand : ViewModelCommand<SpecHierarchyHistoryEntryViewModel>
    {
        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewRestoreCommand.</summary>
        /// <param name="contextViewModel">ContextViewModel of the SpecificationHierarchyCommandHistoryEntryViewRestoreCommand.</param>
        /// <param name="contextView">ContextView of the SpecificationHierarchyCommandHistoryEntryViewRestoreCommand.</param>
        public override void Execute(SpecHierarchyHistoryEntryViewModel contextViewModel, object contextView)
        {            
            try
            {
                // The wait cursor is scoped to the history entry view model type and is reset in
                // finally, so a failed restore still clears it while the exception propagates.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SpecHierarchyHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
