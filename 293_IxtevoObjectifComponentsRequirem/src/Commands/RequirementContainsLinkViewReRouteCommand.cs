/*
 * Re-routes one requirement contains link on its requirements diagram and then passes the diagram
 * and link to the view-model update call. A busy cursor is shown for the duration of the work. The
 * diagram reference is stored in a field and stays there after the call.
 */
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(2200)]
   public class RequirementContainsLinkViewReRouteCommand : UpdateViewCmd<RequirementContainsLinkViewModel>
   {
      RequirementsDiagramWindowModel _diagram;

      public override void Execute(RequirementContainsLinkViewModel contextViewModel, object contextView)
      {
         // The as-cast yields null for a missing diagram or one of another type; the command then
         // returns before it touches the cursor.
         _diagram = contextViewModel.ParentDiagram as RequirementsDiagramWindowModel;

         if (_diagram == null)
            return;

         try
         {
            // Because of the finally block, the cursor is reset even when routing or the update
            // throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(RequirementNodeViewModel));

            // Routing takes a collection, so the single link is wrapped in a one-element list.
            var links = new Collection<GraphEdgeViewModel> { contextViewModel };

            _diagram.RouteLinksAndInitAllLabels(links);
            ViewModelService.UpdateViewModelAndQueryResult(_diagram, contextViewModel, false);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      protected override bool GetExecuteAsync(RequirementContainsLinkViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }
   }
}
