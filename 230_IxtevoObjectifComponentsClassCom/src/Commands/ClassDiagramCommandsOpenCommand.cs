/*
 * Opens a class diagram, or a revision of one, in a document pane as the default command with
 * priority 100. A wait cursor is shown while the window model is queried and opened.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;

  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
  [DefaultCommand(Priority = 100)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ClassDiagramCommandsOpenCommand : GenericProceedToNextViewCmd<ClassDiagramWindowModel>
  {
    #region Public Methods
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The wait cursor is set before the try block so that the finally block always restores it,
      // even when querying or opening throws.
      ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
      try
      {
        // Queries the window model for the context entity, then places it in the document content
        // host.
        var viewModel = ViewModelService.QueryViewModel<ClassDiagramWindowModel>(DevianceContextEntityId, 1);
        WpfViewService.PaneService.OpenInDocumentContentHost(viewModel);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    #endregion Public Methods
  }
}
