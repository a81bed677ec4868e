/*
 * Re-routes the links of an activity diagram window: Execute shows a busy cursor, runs
 * UpdateViewModel synchronously on the edges from GetEdges, then restores the cursor.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(2700)]
    public class ActivityDiagramWindowReRouteLinksCommand : UpdateViewCmd<ActivityDiagramWindowModel>
    {
        protected override bool GetExecuteAsync(ActivityDiagramWindowModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ActivityDiagramWindowModel));
                // Passes false so the routing and the service update finish before the finally
                // block resets the cursor.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                // Sits in finally so the busy override is lifted even when routing or the update
                // throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(ActivityDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var edges = contextViewModel.GetEdges();

            contextViewModel.RouteLinksAndInitAllLabels(edges);

            // The same routed edges are given both as the view-models to update and as the
            // view-models to query back.
            ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
        }
    }
}
