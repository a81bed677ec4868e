/*
 * Reroutes every link of a block diagram window. Execute shows a wait cursor, runs UpdateViewModel
 * synchronously and restores the cursor even if routing throws. UpdateViewModel lays out the edges
 * locally and then sends the same edges to the view model service.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Reroute all links in <see cref="BlockDiagramWindowModel"/>.
    /// 
    /// This is usually called as the context menu on the background of some diagram.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(2500)]
    public class BlockDiagramWindowReRouteLinksCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewCmd<BlockDiagramWindowModel>
    {
        protected override bool GetExecuteAsync(BlockDiagramWindowModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(BlockDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(global::Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(BlockDiagramWindowModel));
                // Passes false directly, so the GetExecuteAsync override is not consulted on this
                // path and the update finishes before the cursor resets.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(BlockDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var allEdgeViewModels = contextViewModel.GetEdges();
            contextViewModel.RouteLinksAndInitAllLabels(allEdgeViewModels);

            // OfType keeps only edges that are ViewModel instances, and that same set is both
            // updated and re-queried.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateAndQueryViewModels(allEdgeViewModels.OfType<RiaFramework.RiaViewModel.ViewModel>(), allEdgeViewModels.OfType<RiaFramework.RiaViewModel.ViewModel>(), executeAsync, null);
        }
    }
}
