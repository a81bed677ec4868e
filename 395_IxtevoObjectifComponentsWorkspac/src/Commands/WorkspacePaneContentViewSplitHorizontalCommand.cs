using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> splits the parent <see cref="WorkspacePaneViewModel"/> horizontally.
    /// It creates two sub panes and moves the <paramref name="contextViewModel"/> into one of the two panes.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    public class WorkspacePaneContentViewSplitHorizontalCommand : ViewModelCommand<WorkspacePaneContentViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView, new List<WorkspacePaneViewModel>());
        }

        /// <summary>
        /// This method splits the parent <see cref="WorkspacePaneViewModel"/> horizontally.
        /// It creates two sub panes and moves the <paramref name="contextViewModel"/> into one of the two panes.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="contextView">The context view</param>
        /// <param name="removedPanes">The list of removed panes</param>
        public WorkspacePaneContentViewModel Init(WorkspacePaneContentViewModel contextViewModel, object contextView, List<WorkspacePaneViewModel> removedPanes)
        {
            // The cast throws if the content has no pane parent. CanExecute rules that case out,
            // but a direct call to Init does not check it.
            var parentViewModel = (WorkspacePaneViewModel)contextViewModel.ParentViewModel;
            WorkspacePaneContentViewModel newContentViewModel = null;

            // A first-level pane directly under the workspace is always split into sub panes.
            if (parentViewModel.ParentViewModel is WorkspaceViewModel)
            {
                parentViewModel.SplitterOrientation = WorkspacePaneSplitterOrientation.Horizontal;
                newContentViewModel = WorkspacePaneService.SplitPaneIntoSubPanes(parentViewModel, contextViewModel);
            }
            else if (parentViewModel.ParentViewModel is WorkspacePaneViewModel parentParentPaneViewModel)
            {
                // If the grandparent already splits horizontally, a sibling pane is added there
                // instead of nesting another split. Navigation panes are excluded from this and
                // are nested instead.
                if (parentParentPaneViewModel.SplitterOrientation == WorkspacePaneSplitterOrientation.Horizontal &&
                    parentParentPaneViewModel.PaneKind != WorkspacePaneKind.Navigation)
                {
                    var newParentParentPaneViewModel = parentParentPaneViewModel.CreateWorkspacePane(parentViewModel.PaneKind);

                    parentParentPaneViewModel.MovePane(newParentParentPaneViewModel, parentViewModel);
                    ViewModelCache.CacheViewModel(newParentParentPaneViewModel);

                    // The result is null when the parent is neither a workspace nor a pane.
                    newContentViewModel = WorkspacePaneService.MovePaneContent(contextViewModel, newParentParentPaneViewModel, removedPanes);
                }
                else
                {
                    parentViewModel.SplitterOrientation = WorkspacePaneSplitterOrientation.Horizontal;
                    newContentViewModel = WorkspacePaneService.SplitPaneIntoSubPanes(parentViewModel, contextViewModel);
                }
            }

            return newContentViewModel;
        }

        /// <inheritdoc/>
        public override bool CanExecute(WorkspacePaneContentViewModel contextViewModel)
        {
            // Splitting needs at least two contents, so one can move out and the original pane
            // still keeps one.
            return contextViewModel.ParentViewModel is WorkspacePaneViewModel paneViewModel &&
                   paneViewModel.WorkspacePaneContents.Count > 1;
        }
    }
}
