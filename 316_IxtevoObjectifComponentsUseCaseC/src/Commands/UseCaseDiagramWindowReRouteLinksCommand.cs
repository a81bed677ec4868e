/*
 * Reroutes every edge of a use case diagram window and then updates and requeries the edge view
 * models. Execute sets a busy cursor, runs UpdateViewModel synchronously and resets the cursor in
 * a finally block, so an exception cannot leave the cursor busy. UpdateViewModel reads the edges
 * once, routes them and reinitialises their labels, then passes the edges that are ViewModels both
 * as the items to update and as the items to query.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Recalculates the routing of all edges of the diagram.
    /// </summary>
    [CommandPosition(3100)]
    public class UseCaseDiagramWindowReRouteLinksCommand : UpdateViewCmd<UseCaseDiagramWindowModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(UseCaseDiagramWindowModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <inheritdoc />
        public override void Execute(UseCaseDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                // The flag passed to UpdateViewModel is false, so routing and the update finish
                // before the finally block resets the cursor.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UseCaseDiagramWindowModel));
                this.UpdateViewModel(contextViewModel, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        public override void UpdateViewModel(UseCaseDiagramWindowModel contextViewModel, bool executeAsync)
        {
            var connections = contextViewModel.GetEdges();

            contextViewModel.RouteLinksAndInitAllLabels(connections);

            ViewModelService.UpdateAndQueryViewModels(connections.OfType<ViewModel>(), connections.OfType<ViewModel>(), executeAsync);
        }
    }
}
