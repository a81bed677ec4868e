/*
 * Opens an internal block diagram, or one of its revisions, as a window model in the document
 * content host. The overrides set the view model query depth to 1 and route ShowView to the pane
 * service. Execute keeps a busy cursor up for the whole base run.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    [DefaultCommand(Priority = 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class InternalBlockDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<InternalBlockDiagramWindowModel> {
        protected override int ViewModelQueryDepth => 1;

        protected override void ShowView(InternalBlockDiagramWindowModel viewModelToShow) => WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);

        public override void Execute(ViewModel contextViewModel, object contextView) {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try {
                base.Execute(contextViewModel, contextView);
            } finally {
                // Reset in finally, so the busy cursor does not stay active when the base Execute
                // throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
