/*
 * Opens a system context diagram, or a revision of one, as a document in the main content host,
 * with a wait cursor shown throughout. Execute sets the cursor and then defers to the base class.
 * The base class loads the window model at this command's query depth and then calls the ShowView
 * override to open the document. The cursor is reset in a finally block, so it is restored whether
 * opening succeeds or throws.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Opens the system context diagram in a document window.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    [DefaultCommand(Priority = 100)]
    public class SystemContextDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<SystemContextDiagramWindowModel>
    {
        /// <summary>
        /// The base class uses this depth when it loads the SystemContextDiagramWindowModel, and
        /// this command fixes it at 1.
        /// </summary>
        protected override int ViewModelQueryDepth
        {
            get { return 1; }
        }

        /// <summary>
        /// Display the document in the content host.
        /// </summary>
        protected override void ShowView(SystemContextDiagramWindowModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The wait cursor is set before base.Execute because that call both queries the model
            // and opens the document.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                // The reset sits in finally, so the cursor never stays on wait after an exception.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
