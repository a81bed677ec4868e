/*
 * Re-routes the links of a package diagram window. Execute shows a wait cursor, runs
 * UpdateViewModel synchronously and resets the cursor in a finally block. UpdateViewModel takes
 * the window's edges, routes them and initializes all labels, then has ViewModelService update and
 * query those same edges.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(1600)]
   public class PackageDiagramWindowReRouteLinksCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewCmd<PackageDiagramWindowModel> {
      protected override bool GetExecuteAsync(PackageDiagramWindowModel contextViewModel) {
         // Forwards unchanged, but Execute does not consult it and always passes false to
         // UpdateViewModel.
         return base.GetExecuteAsync(contextViewModel);
      }

      public override void Execute(PackageDiagramWindowModel contextViewModel, object contextView) {
         try {
            // The cursor override is tied to the window model type. Because the reset sits in the
            // finally block, the wait cursor is cleared even when routing throws.
            ViewModelService.CursorService.StronglyOverrideCursor(Ixtevo.RiaFramework.RiaViewModel.CursorState.Wait, typeof(PackageDiagramWindowModel));
            // Passing false makes this run synchronous, so the cursor stays on the wait state for
            // the whole routing and update.
            this.UpdateViewModel(contextViewModel, false);
         }
         finally {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      public override void UpdateViewModel(PackageDiagramWindowModel contextViewModel, bool executeAsync) {
         // The edges are passed to routing and, twice, to the update below.
         IEnumerable<GraphEdgeViewModel> edges = contextViewModel.GetEdges();
         // Routing runs before the update so that the edges sent to ViewModelService already carry
         // their new routes and labels.
         contextViewModel.RouteLinksAndInitAllLabels(edges);
         // The same edges are given both as the view models to update and as the view models to
         // query back.
         ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>(), executeAsync);
      }
   }
}
