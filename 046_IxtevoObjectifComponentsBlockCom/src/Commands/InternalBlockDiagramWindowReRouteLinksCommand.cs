/*
 * Reroutes every link of an internal block diagram window. Execute holds a wait cursor, tied to
 * the InternalBlockDiagramWindowModel type, while UpdateViewModel runs synchronously. The finally
 * block resets the cursor whether or not routing succeeds.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Reroute all links in <see cref="InternalBlockDiagramWindowModel"/>.
    /// 
    /// This is usually called as the context menu on the background of some diagram.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(2500)]
    public class InternalBlockDiagramWindowReRouteLinksCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewCmd<InternalBlockDiagramWindowModel>
    {
        protected override bool GetExecuteAsync(InternalBlockDiagramWindowModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(InternalBlockDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(global::Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(InternalBlockDiagramWindowModel));
                // false is passed instead of the GetExecuteAsync result, so the service call
                // completes before the finally block restores the cursor.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(InternalBlockDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var allEdgeViewModels = contextViewModel.GetEdges();
            // Routing and label setup happen before the service call, which receives the same edge
            // collection.
            contextViewModel.RouteLinksAndInitAllLabels(allEdgeViewModels);

            // OfType drops edges that are not ViewModel instances before they are updated and
            // queried.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateAndQueryViewModels(allEdgeViewModels.OfType<RiaFramework.RiaViewModel.ViewModel>(), allEdgeViewModels.OfType<RiaFramework.RiaViewModel.ViewModel>(), executeAsync, null);
        }
    }
}
