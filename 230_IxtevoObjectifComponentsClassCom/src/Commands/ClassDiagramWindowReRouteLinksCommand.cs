/*
 * Re-routes every edge of a class diagram window and re-initializes their labels, showing a wait
 * cursor while this runs synchronously. The view model update sends the edge view models to
 * ViewModelService.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  [CommandPosition(2000)]
  public class ClassDiagramWindowReRouteLinksCommand : UpdateViewCmd<ClassDiagramWindowModel>
  {
    protected override bool GetExecuteAsync(ClassDiagramWindowModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }
    public override void Execute(ClassDiagramWindowModel contextViewModel, object contextView)
    {
      try
      {
        // The cursor override is reset in the finally block, so an exception during routing does
        // not leave the wait cursor showing.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassDiagramWindowModel));

        // Forcing executeAsync to false, instead of using GetExecuteAsync, makes routing finish
        // before the finally block resets the cursor.
        this.UpdateViewModel(contextViewModel, executeAsync:false);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    public override void UpdateViewModel(ClassDiagramWindowModel contextViewModel, bool executeAsync)
    {
      var edges = contextViewModel.GetEdges();
      // Routing and label initialization run on the same edge collection that is passed to the
      // update below.
      contextViewModel.RouteLinksAndInitAllLabels(edges);

      // The same edge view models are passed as both arguments; OfType<ViewModel> drops any edge
      // that is not a ViewModel.
      ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
    }
  }
}
