using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> splits the workspace vertically
    /// and moves the <paramref name="contextViewModel"/> into the new pane.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(300)]
    public class WorkspacePaneContentViewSplitVerticalCommand : ViewModelCommand<WorkspacePaneContentViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView, new List<WorkspacePaneViewModel>());
        }

        /// <summary>
        /// This method splits the workspace vertically and moves the <paramref name="contextViewModel"/> into the new pane.
        /// Inside the content container the nearest vertical container pane is split; otherwise a new first-level pane
        /// is added next to the first-level pane holding the <paramref name="contextViewModel"/>.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="contextView">The context view</param>
        /// <param name="removedPanes">The list of removed panes</param>
        /// <returns>The moved content</returns>
        public WorkspacePaneContentViewModel Init(WorkspacePaneContentViewModel contextViewModel, object contextView, List<WorkspacePaneViewModel> removedPanes)
        {
            // The cast assumes the content is hosted in a pane. CanExecute only guards this for
            // commands and not for direct calls to Init.
            var parentPaneViewModel = (WorkspacePaneViewModel)contextViewModel.ParentViewModel;
            _ = parentPaneViewModel.ParentViewModel;

            var topLevelViewModel = parentPaneViewModel;

            // This walks up to the first-level pane, which is the pane whose parent is not itself
            // a pane.
            while (topLevelViewModel.ParentViewModel is WorkspacePaneViewModel parentPane)
            {
                topLevelViewModel = parentPane;
            }

            // A tree that does not end at a workspace cannot take a new first-level pane, so
            // nothing is moved.
            if (!(topLevelViewModel.ParentViewModel is WorkspaceViewModel workspaceViewModel))
            {
                return null;
            }

            WorkspacePaneContentViewModel newPaneContentViewModel = null;

            if (parentPaneViewModel.PaneKind == WorkspacePaneKind.ContentContainer)
            {
                WorkspacePaneViewModel workspacePaneViewModel = parentPaneViewModel;
                WorkspacePaneViewModel priorWorkspacePaneViewModel = null;

                // This climbs through ContentContainer ancestors only. priorWorkspacePaneViewModel
                // ends as the child of the outermost container on that path, and it is the anchor
                // for placing the new pane.
                while (workspacePaneViewModel.ParentViewModel is WorkspacePaneViewModel workspacePaneViewModelParent &&
                    workspacePaneViewModelParent.PaneKind == WorkspacePaneKind.ContentContainer)
                {
                    priorWorkspacePaneViewModel = workspacePaneViewModel;
                    workspacePaneViewModel = workspacePaneViewModelParent;
                }

                // The pane is not nested in another container, so it is split in place.
                if (workspacePaneViewModel == parentPaneViewModel)
                {
                    //if the parent pane only has one content pane, the pane can not be split vertically

                    if (parentPaneViewModel.WorkspacePaneContents.Count == 1)
                    {
                        return null;
                    }

                    parentPaneViewModel.SplitterOrientation = WorkspacePaneSplitterOrientation.Vertical;
                    newPaneContentViewModel = WorkspacePaneService.SplitPaneIntoSubPanes(parentPaneViewModel, contextViewModel);
                }
                else
                {
                    if (workspacePaneViewModel.SplitterOrientation == WorkspacePaneSplitterOrientation.Vertical)
                    {
                        // add a new pane to the vertical container pane and move the content into it
                        
                        var newPane = workspacePaneViewModel.CreateWorkspacePane(parentPaneViewModel.PaneKind);
                        ViewModelCache.CacheViewModel(newPane);

                        // The new pane is placed next to the branch that holds the content.
                        workspacePaneViewModel.MovePane(newPane, priorWorkspacePaneViewModel);
                        newPaneContentViewModel = WorkspacePaneService.MovePaneContent(contextViewModel, newPane, removedPanes);
                    }
                    else
                    {
                        // make the container pane vertical and move all its existing panes into a new first pane

                        workspacePaneViewModel.SplitterOrientation = WorkspacePaneSplitterOrientation.Vertical;

                        // A snapshot ordered by Position is taken, because RemovePane below
                        // changes WorkspacePanes while the loop runs.
                        var existingPanes = workspacePaneViewModel.WorkspacePanes.OrderBy(pane => pane.Position).ToList();

                        var emptyPane1 = workspacePaneViewModel.CreateWorkspacePane(parentPaneViewModel.PaneKind);
                        ViewModelCache.CacheViewModel(emptyPane1);

                        var emptyPane2 = workspacePaneViewModel.CreateWorkspacePane(parentPaneViewModel.PaneKind);
                        ViewModelCache.CacheViewModel(emptyPane2);
                        
                        foreach (var existingPane in existingPanes)
                        {
                            // Each existing pane is rebuilt under emptyPane1 with the same kind.
                            // The old pane is then removed and evicted from the cache, so the
                            // container ends with exactly two children: the old layout and the
                            // target pane.
                            var newPane = emptyPane1.CreateWorkspacePane(existingPane.PaneKind);
                            ViewModelCache.CacheViewModel(newPane);

                            // also move the content from the existing panes
                            
                            foreach (var paneContentViewModel in existingPane.WorkspacePaneContents)
                            {
                                newPane.AddPaneContentAsChild(paneContentViewModel);
                            }

                            workspacePaneViewModel.RemovePane(existingPane);
                            ViewModelCache.RemoveViewModelInstanceFromCache(existingPane.InstanceId);
                        }

                        // The content moves into the second pane, after the old layout.
                        newPaneContentViewModel = WorkspacePaneService.MovePaneContent(contextViewModel, emptyPane2, removedPanes);
                    }
                }
            }
            else
            {
                // Outside a content container, a new first-level pane is added beside the
                // top-level pane that holds the content.
                WorkspacePaneViewModel emptyPaneViewModel = workspaceViewModel.CreateWorkspacePane(parentPaneViewModel.PaneKind);
                ViewModelCache.CacheViewModel(emptyPaneViewModel);

                workspaceViewModel.MovePane(emptyPaneViewModel, topLevelViewModel);

                newPaneContentViewModel = WorkspacePaneService.MovePaneContent(contextViewModel, emptyPaneViewModel, removedPanes);
            }

            return newPaneContentViewModel;
        }

        /// <inheritdoc/>
        public override bool CanExecute(WorkspacePaneContentViewModel contextViewModel)
        {
            // Output panes cannot be split vertically.
            return contextViewModel.ParentViewModel is WorkspacePaneViewModel paneViewModel &&
                   paneViewModel.PaneKind != WorkspacePaneKind.Output;
        }
    }
}
