/*
 * Opens a requirements diagram, or a revision of one, as a window model in the document content
 * host, and holds a wait cursor while the base command runs.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Represent a open diagram command.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
    [DefaultCommand(Priority = 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<RequirementsDiagramWindowModel>
    {
        /// <summary>
        /// This override sets the query depth the base command uses when loading the window model
        /// to 1.
        /// </summary>
        protected override int ViewModelQueryDepth => 1;

        /// <inheritdoc/>
        protected override void ShowView(RequirementsDiagramWindowModel viewModelToShow)
        {
            // The diagram window opens as a document in the pane service's content host, not as a
            // dialog.
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        /// <inheritdoc/>
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The wait cursor covers the base command's query and display and is reset in the
            // finally block even if they throw.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));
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
