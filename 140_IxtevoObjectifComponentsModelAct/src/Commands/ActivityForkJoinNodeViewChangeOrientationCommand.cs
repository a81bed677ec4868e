/*
 * Switches a fork/join node in an activity diagram between two orientations and reroutes the
 * connected edges and nearby nodes. UpdateViewModel gets routing parameters from the diagram, then
 * toggles the orientation and routes through ChangeOrientationAndRoute. If the node overlap
 * constraint holds, it saves the moved nodes and edges; if not, it logs a message and toggles
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
	[CommandPositionAttribute(1600)]
	public class ActivityForkJoinNodeViewChangeOrientationCommand : UpdateViewCmd<ActivityForkJoinNodeViewModel>
    {
        public override void UpdateViewModel(ActivityForkJoinNodeViewModel contextViewModel, bool executeAsync)
        {
            // Only nodes whose parent diagram is an ActivityDiagramWindowModel are handled; any
            // other node is left unchanged.
            if (contextViewModel != null && contextViewModel.ParentDiagram is ActivityDiagramWindowModel)
            {
                var diagram = (ActivityDiagramWindowModel)contextViewModel.ParentDiagram;
                RoutingParam rp;
                // On failure a message is logged and the command stops without changes.
                if (!diagram.TryGetRoutingParameters(contextViewModel, ResizeMode.BottomRight, out rp))
                {
                    var msg = LocalizationService.BuildMessage("ModelActivityComponent_Messages_CantGetRoutingParams");
                    OutputProvider.Instance.AddMessage(msg);
                    return;
                }

                ChangeOrientationAndRoute(contextViewModel, diagram, rp);

                // Saving happens only when the new placement passes the overlap check; both the
                // moved nodes and the edges of the rerouted edge parts are updated and queried.
                if (contextViewModel.SatisfiesNodeOverlapConstraint())
                {
                    var viewModelsToUpdate = new List<ViewModel>();
                    viewModelsToUpdate.AddRange(rp.NodesToMove);
                    viewModelsToUpdate.AddRange(rp.EdgePartsToRoute.Select(ep => ep.Edge));

                    ViewModelService.UpdateAndQueryViewModels(viewModelsToUpdate, viewModelsToUpdate, ViewModelService.ExecuteAsyncByDefault);
                }
                else
                {
                    var msg = LocalizationService.BuildMessage("ModelActivityComponent_Messages_CantSetOrientationDueToOverlapViolation");
                    OutputProvider.Instance.AddMessage(msg);
                    // Toggling a second time returns the orientation to its former value and
                    // routes again, and nothing is sent to the service.
                    ChangeOrientationAndRoute(contextViewModel, diagram, rp);
                }

            }
        }

        private static void ChangeOrientationAndRoute(ActivityForkJoinNodeViewModel contextViewModel, ActivityDiagramWindowModel diagram, RoutingParam routingParam)
        {
            // Orientation 0 becomes 1; any other value becomes 0.
            contextViewModel.Orientation = contextViewModel.Orientation == 0L
                ? 1
                : 0;

            // The shift is the difference between the node's sides: a Height of 10 and a Width of
            // 80 give a DX of -70 and a DY of 70.
            routingParam.DX = contextViewModel.Height - contextViewModel.Width;
            routingParam.DY = contextViewModel.Width - contextViewModel.Height;

            diagram.RoutingStrategy.RouteEdgesAndMoveNodes(routingParam);
        }


        public override bool CanExecute(ActivityForkJoinNodeViewModel contextViewModel)
        {
            // Requires a node with write access.
            return contextViewModel != null && contextViewModel.HasWriteAccessKind;
        }
    }
}
