/*
 * Restores a form to the revision of the selected history entry through RevisionService. It needs
 * write access and shows a wait cursor while the call runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Write )]
    [CommandPosition( 200 )]
    public class FormEditHistoryEntryViewRestoreCommand : ViewModelCommand<FormEditHistoryEntryViewModel>
    {
        public override void Execute( FormEditHistoryEntryViewModel contextViewModel, object contextView )
        {
            try
            {
                // The wait cursor is overridden for this view model type and reset in finally, so
                // an exception from the restore still brings back the normal cursor.
                ViewModelService.CursorService.StronglyOverrideCursor( RiaFramework.RiaViewModel.CursorState.Wait, typeof( FormEditHistoryEntryViewModel ) );
                RevisionService.RestoreRevision( contextViewModel.ElementHistoryEntryView );
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
