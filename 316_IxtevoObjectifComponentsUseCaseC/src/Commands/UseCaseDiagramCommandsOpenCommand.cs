/*
 * A default command for use case diagrams and their revisions that opens a diagram window in the
 * document content host instead of showing a dialog. The window model is queried with depth 1.
 * Execute shows a busy cursor around the base flow and resets it in a finally block, so the cursor
 * is restored even when opening throws.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Provides the command to open a UseCaseDiagram.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    [DefaultCommand(Priority = 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<UseCaseDiagramWindowModel>
    {
        /// <summary>
        /// Gets the ViewModel query depth.
        /// </summary>
        protected override int ViewModelQueryDepth
        {
            get
            {
                // This override fixes the query depth at 1 for the window model.
                return 1;
            }
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        protected override void ShowView(UseCaseDiagramWindowModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The busy cursor covers the whole base Execute, including the query and ShowView.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
