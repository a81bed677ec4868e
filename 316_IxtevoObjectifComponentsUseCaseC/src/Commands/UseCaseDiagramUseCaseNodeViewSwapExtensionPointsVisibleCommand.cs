/*
 * Toggles whether a use case node shows its extension points, then reroutes edges for the node's
 * change in size. Execute lets the views lay the node out, measures how far Width and Height
 * moved, restores the old size and passes the difference to RouteEdges. ExecuteAndResize takes the
 * target size from the caller instead of measuring. RouteEdges runs the parent diagram's routing
 * strategy and refreshes the node with every node and edge part the routing touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1000)]
    public class UseCaseDiagramUseCaseNodeViewSwapExtensionPointsVisibleCommand : UpdateViewCmd<UseCaseDiagramUseCaseNodeViewModel>
    {
        #region Protected

        protected override bool GetExecuteAsync(UseCaseDiagramUseCaseNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        #region Public

        public override void Execute(UseCaseDiagramUseCaseNodeViewModel contextViewModel, object contextView)
        {
            try
            {
                // The wait cursor stays in place until the finally block resets it, even when
                // routing throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                contextViewModel.ExtensionPointsVisible = !contextViewModel.ExtensionPointsVisible;
                contextViewModel.IsExpanded = true;

                var originalWidth = contextViewModel.Width;
                var originalHeight = contextViewModel.Height;

                // ClearHeight followed by UpdateAllViews lets the layout recompute the node's
                // size, so the new Width and Height are read only afterwards. Example: 120 by 80
                // before and 120 by 110 after gives diffX 0 and diffY 30.
                contextViewModel.ClearHeight();

                ViewModelService.ViewService.UpdateAllViews();

                var diffX = contextViewModel.Width - originalWidth;
                var diffY = contextViewModel.Height - originalHeight;

                // Change back the height and width to the original values to avoid wrong edge end calculation when moving shape after routing,
                // while still using the diffs property values set during the resize operations. 
                contextViewModel.Width = originalWidth;
                contextViewModel.Height = originalHeight;

                RouteEdges(contextViewModel, diffX, diffY);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Sets no wait cursor and updates no views before routing; the differences are the given
        /// size minus the current size, so width 150 against 120 gives diffX 30.
        /// </summary>
        public void ExecuteAndResize(UseCaseDiagramUseCaseNodeViewModel contextViewModel, double width, double height)
        {
            contextViewModel.ExtensionPointsVisible = !contextViewModel.ExtensionPointsVisible;
            contextViewModel.IsExpanded = true;

            var originalWidth = contextViewModel.Width;
            var originalHeight = contextViewModel.Height;

            var diffX = width - originalWidth;
            var diffY = height - originalHeight;

            RouteEdges(contextViewModel, diffX, diffY);
        }

        private static void RouteEdges(UseCaseDiagramUseCaseNodeViewModel contextViewModel, double diffX, double diffY)
        {
            var routingStrategy = contextViewModel.ParentDiagram.RoutingStrategy;

            // Without a strategy a plain Exception is thrown; when called from Execute, its
            // finally block still resets the cursor.
            if (routingStrategy == null)
            {
                throw new Exception("no routing strategy");
            }

            RoutingParam routingParam;
            // The parameters are requested for a BottomRight resize, then overwritten with the
            // size differences and flagged as a shape change.
            contextViewModel.ParentDiagram.TryGetRoutingParameters(contextViewModel, ResizeMode.BottomRight, out routingParam);
            routingParam.DX = diffX;
            routingParam.DY = diffY;
            routingParam.NodeShapeChanged = true;

            routingStrategy.RouteEdgesAndMoveNodes(routingParam);

            // The node comes first, then the moved nodes, moved edge parts and rerouted edge
            // parts; the same list goes in as both arguments of UpdateAndQueryViewModels.
            var viewModels = new List<ViewModel> { contextViewModel };
            viewModels.AddRange(routingParam.NodesToMove.Cast<ViewModel>());
            viewModels.AddRange(routingParam.EdgePartsToMove.Cast<ViewModel>());
            viewModels.AddRange(routingParam.EdgePartsToRoute.Cast<ViewModel>());

            ViewModelService.ViewService.UpdateAllViews();
            ViewModelService.UpdateAndQueryViewModels(viewModels, viewModels);
        }

        #endregion
    }
}
