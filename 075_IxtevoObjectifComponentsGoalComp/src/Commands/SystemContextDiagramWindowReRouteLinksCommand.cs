/*
 * Re-routes every edge of a system context diagram window and refreshes the edge view models,
 * showing a wait cursor while it runs.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2000)]
    public class SystemContextDiagramWindowReRouteLinksCommand : UpdateViewCmd<SystemContextDiagramWindowModel>
    {
        protected override bool GetExecuteAsync(SystemContextDiagramWindowModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(SystemContextDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor is set before routing so it covers the whole synchronous update.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemContextDiagramWindowModel));
                // Passing false makes the update and query below run synchronously, inside the
                // cursor override.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                // This sits in finally, so the cursor is reset even when routing or the update
                // throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(SystemContextDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var edges = contextViewModel.GetEdges();
            // Routing and label setup must finish before the update, so the refreshed view models
            // carry the new routes.
            contextViewModel.RouteLinksAndInitAllLabels(edges);
            // OfType drops any edge that is not a ViewModel, and the same filtered set is both
            // updated and queried.
            ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
        }
    }
}
