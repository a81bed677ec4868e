/*
 * Closes the project plan export dialog while a busy cursor is forced. It removes the dialog model
 * from the view model factory and closes its panes in the document content host. Any exception
 * goes to the error provider instead of propagating, and the finally block resets the cursor
 * override even after a failure.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    [CommandPositionAttribute(CommandPosition.X200_2ndCommandGroup_CloseDialog)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependentAttribute()]
    public class ProjectPlanExportDialogCloseCommand : ViewModelCommand<ProjectPlanExportDialogModel> {
        public override void Execute(ProjectPlanExportDialogModel contextViewModel, object contextView) {
            // The cursor override is keyed to the export dialog model type.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ProjectPlanExportDialogModel));
            try {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception ex) {
                RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(ex);
            }
            finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
