using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command "Show Labels" for multi edges in diagrams.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageMergeLinkSharedPartViewShowLabelsCommand : ViewModelCommand<PackageMergeLinkSharedPartViewModel>
    {
        /// <summary>
        ///  Indicates, whether this command can be executed on the specified view model.
        /// </summary>
        public override bool CanExecute(PackageMergeLinkSharedPartViewModel contextViewModel)
        {
            // Even on a shared part the topmost shared part is used, since shared parts can nest
            // and only the outermost one hangs directly off the edge.
            if (contextViewModel == null) { return false; }
            MultiEdgeSharedPartViewModel sharedParentViewModel = contextViewModel.TopmostSharedPart;
            if (sharedParentViewModel == null) { return false; }

            var edgeViewModel = sharedParentViewModel.ParentViewModel as GraphEdgeViewModel;
            if (edgeViewModel == null || !edgeViewModel.IsMultiEdge) { return false; }
            // Show is offered only while labels are hidden, the mirror of the Hide command, so
            // exactly one of the two is enabled.
            return !edgeViewModel.IsEdgeLabelVisible; // command is available if labels are not visible
        }

        /// <summary>
        /// Executes this command on the specified view model employing the specified view as context.
        /// </summary>
        public override void Execute(PackageMergeLinkSharedPartViewModel contextViewModel, Object contextView)
        {
            // Execute repeats the CanExecute walk because it may be invoked without a prior check;
            // a broken chain makes it a silent no-op.
            if (contextViewModel == null) { return; }
            MultiEdgeSharedPartViewModel sharedParentViewModel = contextViewModel.TopmostSharedPart;
            if (sharedParentViewModel == null) { return; }

            var edgeViewModel = sharedParentViewModel.ParentViewModel as GraphEdgeViewModel;
            if (edgeViewModel == null || !edgeViewModel.IsMultiEdge) { return; }

            // Setting the flag on the edge shows labels for all parts of this multi edge at once.
            edgeViewModel.IsEdgeLabelVisible = true;
            // The edge is passed as the result so the whole edge is redrawn, not only this shared
            // part.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, edgeViewModel);
        }
    }
}
