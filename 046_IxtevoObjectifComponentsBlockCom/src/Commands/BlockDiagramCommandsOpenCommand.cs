/*
 * Opens a block diagram, or a block diagram revision, as a window in the document content host. It
 * overrides the query depth and ShowView hooks of GenericProceedToNextViewCmd, and it wraps the
 * base Execute in a busy cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {

    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    [DefaultCommand(Priority = 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BlockDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<BlockDiagramWindowModel> {
        /// <summary>
        /// Depth 1, the same value the edit commands pass to QueryViewModel for the diagram window
        /// model.
        /// </summary>
        protected override int ViewModelQueryDepth => 1;

        protected override void ShowView(BlockDiagramWindowModel viewModelToShow) => WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);

        public override void Execute(ViewModel contextViewModel, object contextView) {
            // The reset sits in finally, so an exception in the base run still clears the busy
            // cursor.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try {
                base.Execute(contextViewModel, contextView);
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }

}
