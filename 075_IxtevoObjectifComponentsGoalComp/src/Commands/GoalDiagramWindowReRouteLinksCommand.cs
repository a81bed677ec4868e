/*
 * Re-routes every edge of a goal diagram and re-initializes its labels, then pushes the changed
 * edges through the view model service. Execute wraps this in a wait cursor and runs the update
 * synchronously.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2100)]
    public class GoalDiagramWindowReRouteLinksCommand : UpdateViewCmd<GoalDiagramWindowModel>
    {
        protected override bool GetExecuteAsync(GoalDiagramWindowModel contextViewModel)
        {
            // Adds nothing to the base behaviour and only returns the base result.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(GoalDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor is set before the possibly long re-route. The finally block
                // resets it even if routing throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GoalDiagramWindowModel));
                // Passing false makes Execute run the update synchronously, whatever
                // GetExecuteAsync would return.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(GoalDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var edges = contextViewModel.GetEdges();
            // Routing runs on the same edge set that is pushed below, so the service only sees
            // edges whose routes and labels are already updated.
            contextViewModel.RouteLinksAndInitAllLabels(edges);
            // OfType keeps only edges that are ViewModel instances and drops any others. The same
            // filtered sequence is used both as the models to update and as the models to query.
            ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
        }
    }
}
