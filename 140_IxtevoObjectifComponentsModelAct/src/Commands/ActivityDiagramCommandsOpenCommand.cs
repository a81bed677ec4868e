/*
 * Opens an activity diagram, or an activity diagram revision, as an ActivityDiagramWindowModel in
 * the document content host. The generic proceed command queries the window model at depth 1 and
 * passes it to ShowView. Execute shows a wait cursor for the whole call and resets it in a finally
 * block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// Registered for both the diagram and its revision entity type, and as a default command with
    /// priority 100.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
    [DefaultCommand(Priority = 100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityDiagramCommandsOpenCommand: GenericProceedToNextViewCmd<ActivityDiagramWindowModel>
    {        
        protected override int ViewModelQueryDepth
        {
            get
            {
                // Depth used by the base class when it queries the window model.
                return 1;
            }
        }
    
        protected override void ShowView(ActivityDiagramWindowModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            // The finally block resets the cursor even if the base execution throws.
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
