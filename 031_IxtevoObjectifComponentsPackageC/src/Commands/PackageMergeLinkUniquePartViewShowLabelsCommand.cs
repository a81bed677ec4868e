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
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageMergeLinkUniquePartViewShowLabelsCommand : ViewModelCommand<PackageMergeLinkUniquePartViewModel>
    {
        /// <summary>
        ///  Indicates, whether this command can be executed on the specified view model.
        /// </summary>
        public override bool CanExecute(PackageMergeLinkUniquePartViewModel contextViewModel)
        {
            // The label flag belongs to the outer multi edge, not to this part, so the walk goes
            // part, topmost shared part, then its parent edge; any missing link hides the command.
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
        public override void Execute(PackageMergeLinkUniquePartViewModel contextViewModel, Object contextView)
        {
            // Execute repeats the CanExecute walk because it may be invoked without a prior check;
            // a broken chain makes it a silent no-op.
            if (contextViewModel == null) { return; }
            MultiEdgeSharedPartViewModel sharedParentViewModel = contextViewModel.TopmostSharedPart;
            if (sharedParentViewModel == null) { return; }

            var edgeViewModel = sharedParentViewModel.ParentViewModel as GraphEdgeViewModel;
            if (edgeViewModel == null || !edgeViewModel.IsMultiEdge) { return; }

            // Labels are a property of the whole multi edge, so showing them here shows them for
            // every part sharing that edge.
            edgeViewModel.IsEdgeLabelVisible = true;
            // The edge is passed as the result so the diagram refreshes the edge itself, not only
            // the clicked part.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, edgeViewModel);
        }
    }
}
