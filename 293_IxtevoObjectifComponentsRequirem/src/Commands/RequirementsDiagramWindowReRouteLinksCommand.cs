/*
 * Re-routes every edge of a requirements diagram window and then sends the edges back through the
 * view model service. Execute shows a wait cursor, runs the update synchronously and resets the
 * cursor afterwards. UpdateViewModel gets the window's edges, routes them, initializes their
 * labels, and then updates and re-queries that same set of edges.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Command to update all orthogonal routing links in a diagram. All edges will get routed again.
	/// </summary>
	[RiaFramework.RiaViewModel.Commands.CommandPosition(400)]
    public  class RequirementsDiagramWindowReRouteLinksCommand : UpdateViewCmd<RequirementsDiagramWindowModel>
    { 
        ///<inheritdoc />
        public override void Execute(RequirementsDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor override is set inside try so that the finally block always resets
                // it, even if routing or the update throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementsDiagramWindowModel));
                // Passes false, so Execute always runs the update synchronously, whatever
                // GetExecuteAsync returns.
                UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        ///<inheritdoc />
        public override void UpdateViewModel(RequirementsDiagramWindowModel contextViewModel,bool executeAsync)
        {
            var edges = contextViewModel.GetEdges();
            // Routing and label setup are done on the window model before the update is sent, so
            // the service receives the already re-routed edges.
            contextViewModel.RouteLinksAndInitAllLabels(edges);

            // The same edges are passed both as the view models to update and as the ones to query
            // back. Only items that are ViewModel instances are included.
            ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
        }

        ///<inheritdoc />
        protected override bool GetExecuteAsync(RequirementsDiagramWindowModel contextViewModel)
        {
            // Adds nothing to the base behaviour, and Execute does not consult it.
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
