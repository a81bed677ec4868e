/*
 * Rearranges a tree of workspace panes, where each pane sits under another pane or directly under
 * the workspace and may hold child panes, pane contents, or both. Moving content to another pane
 * removes the old content instance from its pane and from ViewModelCache, creates and caches a new
 * instance in the target pane, and then cleans up the tree. Cleanup walks upward:
 * RemovePaneIfEmpty deletes empty panes and then their emptied parents, while
 * ClearSingleChildPanes folds a lone child pane into its parent. Every pane deleted along the way
 * is appended to the caller's removedPanes list. Target panes are found by sibling Position,
 * climbing to ancestors and descending into children as needed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;

public static class WorkspacePaneService
{
    /// <summary>
    /// Move a pane in the hierarchy of its parent and after the given predecessor pane.
    /// If predecessor pane is equal to null, the pane will be set to be the first position.
    /// </summary>
    /// <param name="workspacePanes">Pane collection to get panes from.</param>
    /// <param name="paneToMove">The pane to be moved.</param>
    /// <param name="predecessorPane">The pane before in hierarchy. Can be null.</param>
    public static void MovePane(IEnumerable<WorkspacePaneViewModel> workspacePanes, WorkspacePaneViewModel paneToMove, WorkspacePaneViewModel? predecessorPane)
    {
        // With no predecessor the pane goes to the front, so every other pane in the collection
        // shifts up by one.
        if (predecessorPane == null)
        {
            paneToMove.Position = 0;

            foreach (WorkspacePaneViewModel workspacePane in workspacePanes.Where(workspacePane => workspacePane != paneToMove))
            {
                workspacePane.Position++;
            }
        }
        else
        {
            // The filter below is evaluated lazily after this assignment, so it compares against
            // the new position. For example, with panes at 0,1,2,3, moving the pane at 3 after the
            // one at 0 gives it 1, and the panes at 1 and 2 become 2 and 3.
            paneToMove.Position = predecessorPane.Position + 1;

            foreach (WorkspacePaneViewModel workspacePane in workspacePanes.Where(workspacePane => workspacePane != paneToMove && (workspacePane.Position >= paneToMove.Position)))
            {
                workspacePane.Position++;
            }
        }
    }

    /// <summary>
    /// Remove a given pane view model if it does not contain any child pane or pane content.
    /// </summary>
    /// <param name="paneViewModel">The pane to be removed.</param>
    /// <param name="removedPanes">Iterator for removed panes.</param>
    public static void RemovePaneIfEmpty(WorkspacePaneViewModel paneViewModel, List<WorkspacePaneViewModel> removedPanes)
    {
        // Only a pane with neither contents nor child panes is removed; anything else returns
        // without change.
        if (paneViewModel.WorkspacePaneContents.Count == 0 && paneViewModel.WorkspacePanes.Count == 0)
        {
            if (paneViewModel.ParentViewModel is WorkspacePaneViewModel parentWorkspacePaneViewModel)
            {
                // A salesmen detail pane is kept while its center parent holds exactly it and a
                // statistics pane, so that pair stays together.
                if (paneViewModel.PaneKind == WorkspacePaneKind.SalesmenCenterDetailPane && parentWorkspacePaneViewModel.PaneKind == WorkspacePaneKind.CenterPane && parentWorkspacePaneViewModel.WorkspacePanes.Count == 2)
                {
                    WorkspacePaneViewModel? statisticsPane = parentWorkspacePaneViewModel.WorkspacePanes.FirstOrDefault(pane => pane.PaneKind == WorkspacePaneKind.StatisticsPane);
                    if (statisticsPane != null)
                    {
                        return;
                    }
                }

                // Removal detaches the pane from its parent, drops it from the factory and the
                // cache, and reports it through removedPanes.
                parentWorkspacePaneViewModel.RemovePane(paneViewModel);

                ViewModelFactory.RemoveViewModelInstanceFromFactory(paneViewModel, true);
                ViewModelCache.RemoveViewModelInstanceFromCache(paneViewModel.InstanceId);

                removedPanes.Add(paneViewModel);

                // Once the statistics pane is gone and the center pane has one child left, that
                // child is checked too. If it is a salesmen detail pane and empty, it is removed
                // as well.
                if (paneViewModel.PaneKind == WorkspacePaneKind.StatisticsPane && parentWorkspacePaneViewModel.PaneKind == WorkspacePaneKind.CenterPane && parentWorkspacePaneViewModel.WorkspacePanes.Count == 1)
                {
                    WorkspacePaneViewModel? salesmenCenterDetailPane = parentWorkspacePaneViewModel.WorkspacePanes.FirstOrDefault(pane => pane.PaneKind == WorkspacePaneKind.SalesmenCenterDetailPane);
                    if (salesmenCenterDetailPane != null)
                    {
                        RemovePaneIfEmpty(salesmenCenterDetailPane, removedPanes);
                    }
                }

                // Recursing upward lets an emptied parent disappear too, all the way to the
                // workspace level.
                RemovePaneIfEmpty(parentWorkspacePaneViewModel, removedPanes);
            }
            else if (paneViewModel.ParentViewModel is WorkspaceViewModel parentWorkspaceViewModel)
            {
                // A center pane directly under the workspace is never removed, even when empty.
                if (paneViewModel.PaneKind == WorkspacePaneKind.CenterPane)
                {
                    return;
                }

                parentWorkspaceViewModel.RemovePane(paneViewModel);

                ViewModelFactory.RemoveViewModelInstanceFromFactory(paneViewModel, true);
                ViewModelCache.RemoveViewModelInstanceFromCache(paneViewModel.InstanceId);

                removedPanes.Add(paneViewModel);
            }
        }
    }

    /// <summary>
    /// Finds the next workspace pane that can contain 
    /// the pane content and moves the content to that pane.
    /// </summary>
    public static WorkspacePaneContentViewModel? MoveContentToNextPane(WorkspacePaneContentViewModel paneContentViewModel, List<WorkspacePaneViewModel> removedPanes)
    {
        // Searches panes positioned after the content's pane; see GetTargetWorkspacePane for
        // wrap-around at workspace level.
        return MoveContent(paneContentViewModel, true, removedPanes);
    }

    /// <summary>
    /// Finds the previous workspace pane that can contain 
    /// the pane content and moves the content to that pane.
    /// </summary>
    public static WorkspacePaneContentViewModel? MoveContentToPreviousPane(WorkspacePaneContentViewModel paneContentViewModel, List<WorkspacePaneViewModel> removedPanes)
    {
        return MoveContent(paneContentViewModel, false, removedPanes);
    }

    /// <summary>
    /// Method for moving a pane content from one workspace pane to another.
    /// </summary>
    public static WorkspacePaneContentViewModel? MovePaneContent(WorkspacePaneContentViewModel paneContentToMove, WorkspacePaneViewModel targetPane, List<WorkspacePaneViewModel> removedPanes)
    {
        // Content whose parent is not a pane cannot be moved; null signals that nothing changed.
        if (paneContentToMove.ParentViewModel is not WorkspacePaneViewModel paneViewModel)
        {
            return null;
        }

        paneViewModel.RemoveItemFromWorkspacePaneContents(paneContentToMove);
        ViewModelCache.RemoveViewModelInstanceFromCache(paneContentToMove.InstanceId);

        // The target receives a new content instance built from the same Content object, so
        // callers must use the returned instance instead of paneContentToMove.
        WorkspacePaneContentViewModel newPaneContent = targetPane.CreatePaneContent(paneContentToMove.Content);
        ViewModelCache.CacheViewModel(newPaneContent);

        // Source cleanup comes first, then the target is collapsed if it is now a lone child of a
        // content-free parent.
        RemovePaneIfEmpty(paneViewModel, removedPanes);
        ClearSingleChildPanes(targetPane, removedPanes);

        return newPaneContent;
    }

    /// <summary>
    /// If a workspace pane is to contain a pane content that is not allowed in that pane, it is therefore split.
    /// </summary>
    public static WorkspacePaneContentViewModel? SplitPaneIntoSubPanes(WorkspacePaneViewModel paneViewModel, WorkspacePaneContentViewModel paneContentToMove)
    {
        // Defaults put the given content in the second sub-pane and rebuild every content through
        // CreatePaneContent.
        return SplitPaneIntoSubPanes(paneViewModel, paneContentToMove, false, true);
    }

    /// <summary>
    /// If a workspace pane is to contain a pane content that is not allowed in that pane, it is therefore split.
    /// </summary>
    /// <param name="paneViewModel">The pane to be split.</param>
    /// <param name="paneContentToMove">The pane content to be moved to the new pane.</param>
    /// <param name="moveToFirstPane">True if the pane content will be moved to the first pane on split. False if it will be moved to the next.</param>
    /// <param name="createNewPaneContent">True if the pane content should be recreated by factory before added to new pane.</param>
    public static WorkspacePaneContentViewModel? SplitPaneIntoSubPanes(WorkspacePaneViewModel paneViewModel, WorkspacePaneContentViewModel paneContentToMove, bool moveToFirstPane, bool createNewPaneContent)
    {
        // Both sub-panes share the split pane's kind, so kind-based target lookups still match
        // them.
        WorkspacePaneViewModel firstSubPane = paneViewModel.CreateWorkspacePane(paneViewModel.PaneKind);
        WorkspacePaneViewModel nextSubPane = paneViewModel.CreateWorkspacePane(paneViewModel.PaneKind);

        ViewModelCache.CacheViewModel(firstSubPane);
        ViewModelCache.CacheViewModel(nextSubPane);

        // Contents are only collected during the loop and removed afterwards, so the collection
        // being iterated is not modified.
        List<WorkspacePaneContentViewModel> subPaneContents = [];
        WorkspacePaneContentViewModel? movedPaneContent = null;

        foreach (WorkspacePaneContentViewModel paneContent in paneViewModel.WorkspacePaneContents)
        {
            // The target is the next sub-pane when this is the moved content and moveToFirstPane
            // is false, or when it is another content and moveToFirstPane is true. Otherwise it is
            // the first sub-pane, which separates the moved content from all the others.
            WorkspacePaneViewModel targetPane = (paneContent.InstanceId == paneContentToMove.InstanceId && !moveToFirstPane || paneContent.InstanceId != paneContentToMove.InstanceId && moveToFirstPane)
                ? nextSubPane
                : firstSubPane;

            subPaneContents.Add(paneContent);

            if (createNewPaneContent)
            {
                var newPaneContent = targetPane.CreatePaneContent(paneContent.Content);
                ViewModelCache.CacheViewModel(newPaneContent);
                // The moved content is matched by InstanceId, and the new instance is remembered
                // so it can be returned.
                movedPaneContent = paneContent.InstanceId == paneContentToMove.InstanceId ? newPaneContent : movedPaneContent;
            }
            else
            {
                targetPane.AddPaneContentAsChild(paneContent);
                movedPaneContent = paneContent.InstanceId == paneContentToMove.InstanceId ? paneContent : movedPaneContent;
            }
        }

        // Handles content arriving from another pane. It is placed in the sub-pane chosen for the
        // moved content and then detached from its original parent.
        if (!paneViewModel.WorkspacePaneContents.Contains(paneContentToMove))
        {
            // The original parent is read before removal, because the content's ParentViewModel is
            // needed to detach it.
            var originalPane = (WorkspacePaneViewModel)paneContentToMove.ParentViewModel!;
            WorkspacePaneViewModel targetPane = moveToFirstPane ? firstSubPane : nextSubPane;

            if (createNewPaneContent)
            {
                WorkspacePaneContentViewModel newPaneContent = targetPane.CreatePaneContent(paneContentToMove.Content);
                ViewModelCache.CacheViewModel(newPaneContent);
                movedPaneContent = newPaneContent;

                ViewModelCache.RemoveViewModelInstanceFromCache(paneContentToMove.InstanceId);
            }
            else
            {
                targetPane.AddPaneContentAsChild(paneContentToMove);
                movedPaneContent = paneContentToMove;
            }

            originalPane.RemoveItemFromWorkspacePaneContents(paneContentToMove);
        }

        // Original contents leave the split pane, which from then on holds only the two sub-panes.
        // Recreated originals are dropped from the cache because their replacements were cached
        // above.
        foreach (WorkspacePaneContentViewModel subPaneContent in subPaneContents)
        {
            paneViewModel.RemoveItemFromWorkspacePaneContents(subPaneContent);

            if (createNewPaneContent)
            {
                ViewModelCache.RemoveViewModelInstanceFromCache(subPaneContent.InstanceId);
            }
        }

        return movedPaneContent;
    }

    /// <summary>
    /// Find new target pane for moved content.
    /// </summary>
    /// <param name="paneContentViewModel">The content to be moved.</param>
    /// <param name="moveToNextPane">Move contents to the next pane.</param>
    /// <param name="removedPanes">Removed panes iterator.</param>
    private static WorkspacePaneContentViewModel? MoveContent(WorkspacePaneContentViewModel paneContentViewModel, bool moveToNextPane, List<WorkspacePaneViewModel> removedPanes)
    {
        // The source pane is captured before anything moves, so it can be emptied and cleaned up
        // afterwards.
        WorkspacePaneViewModel currentTargetPane = (WorkspacePaneViewModel)paneContentViewModel.ParentViewModel!;

        List<WorkspacePaneContentViewModel> removedPaneContents = [];

        // A null target leaves the content where it is, and the method returns null.
        WorkspacePaneViewModel? targetPane = GetNewTargetPaneForMovedContent(paneContentViewModel, moveToNextPane);

        if (targetPane != null)
        {
            // The replacement instance is created and cached before the old one is removed, so the
            // Content is always held by some pane.
            WorkspacePaneContentViewModel newPaneContent = targetPane.CreatePaneContent(paneContentViewModel.Content);

            ViewModelCache.CacheViewModel(newPaneContent);

            removedPaneContents.Add(paneContentViewModel);

            foreach (WorkspacePaneContentViewModel removedPaneContent in removedPaneContents)
            {
                currentTargetPane.RemoveItemFromWorkspacePaneContents(removedPaneContent);
                ViewModelCache.RemoveViewModelInstanceFromCache(removedPaneContent.InstanceId);
            }

            // The same cleanup order as MovePaneContent applies: remove an emptied source, then
            // collapse the target's single-child chain.
            RemovePaneIfEmpty(currentTargetPane, removedPanes);
            ClearSingleChildPanes(targetPane, removedPanes);

            return newPaneContent;
        }

        return null;
    }

    /// <summary>
    /// Gets the target pane for moved content. If no neighbouring pane is found for an edit or XML pane,
    /// the complementary pane kind is created in the active workspace when it does not exist yet.
    /// </summary>
    /// <param name="paneContentViewModel">The content to be moved.</param>
    /// <param name="moveToNextPane">Move contents to the next pane.</param>
    private static WorkspacePaneViewModel? GetNewTargetPaneForMovedContent(WorkspacePaneContentViewModel paneContentViewModel, bool moveToNextPane)
    {
        WorkspacePaneViewModel currentEditPane = (WorkspacePaneViewModel)paneContentViewModel.ParentViewModel!;

        // A neighbour of an allowed kind is preferred. Only when none exists do edit and XML panes
        // fall back to the complementary kind.
        WorkspacePaneViewModel? targetPane = GetTargetWorkspacePane(currentEditPane, moveToNextPane);

        if (targetPane == null)
        {
            if (currentEditPane.PaneKind == WorkspacePaneKind.EditPane || currentEditPane.PaneKind == WorkspacePaneKind.XmlPane)
            {
                // Edit and XML panes are complements: content leaving an edit pane goes to an XML
                // pane, and the reverse.
                WorkspacePaneKind newPaneKind = currentEditPane.PaneKind == WorkspacePaneKind.EditPane ? WorkspacePaneKind.XmlPane : WorkspacePaneKind.EditPane;

                WorkspaceViewModel activeWorkspace = ApplicationService.ActiveWorkspace.ToWorkspaceViewModel();

                // A new complementary pane is created and cached only when the active workspace
                // has none yet. If one already exists, targetPane stays null here.
                WorkspacePaneViewModel? xmlOrEditPane = activeWorkspace.GetExistingWorkspacePane(newPaneKind);
                if (xmlOrEditPane == null)
                {
                    targetPane = activeWorkspace.GetOrCreateWorkspacePane(newPaneKind);

                    ViewModelCache.CacheViewModel(targetPane);
                }
            }
        }

        return targetPane;
    }

    private static WorkspacePaneViewModel? GetTargetWorkspacePane(WorkspacePaneViewModel paneViewModel, bool getNextPane)
    {
        // Allowed kinds are the pane's own kind plus one counterpart: center for salesmen detail,
        // and XML and edit for each other.
        List<WorkspacePaneKind> validTargetPaneKinds = [];
        validTargetPaneKinds.Add(paneViewModel.PaneKind);

        if (paneViewModel.PaneKind == WorkspacePaneKind.SalesmenCenterDetailPane)
        {
            validTargetPaneKinds.Add(WorkspacePaneKind.CenterPane);
        }
        else if (paneViewModel.PaneKind == WorkspacePaneKind.EditPane)
        {
            validTargetPaneKinds.Add(WorkspacePaneKind.XmlPane);
        }
        else if (paneViewModel.PaneKind == WorkspacePaneKind.XmlPane)
        {
            validTargetPaneKinds.Add(WorkspacePaneKind.EditPane);
        }

        ViewModel parentViewModel = paneViewModel.ParentViewModel!;

        IEnumerable<WorkspacePaneViewModel>? validTargetPanes = null;

        if (parentViewModel is WorkspacePaneViewModel workspacePaneViewModel)
        {
            // Siblings are filtered by kind. The list includes paneViewModel itself, which the
            // position comparisons below exclude.
            validTargetPanes = workspacePaneViewModel.WorkspacePanes.Where(pane => validTargetPaneKinds.Contains(pane.PaneKind));
        }
        else if (parentViewModel is WorkspaceViewModel workspaceViewModel)
        {
            validTargetPanes = workspaceViewModel.WorkspacePanes.Where(pane => validTargetPaneKinds.Contains(pane.PaneKind));
        }
        else
        {
            return null;
        }

        WorkspacePaneViewModel? nearestPane = null;

        foreach (WorkspacePaneViewModel pane in validTargetPanes)
        {
            if (getNextPane)
            {
                // Moving forward picks the smallest position greater than the current one. For
                // siblings at 0, 2 and 5 with the current pane at 2, the result is 5.
                if (pane.Position > paneViewModel.Position && (nearestPane == null || pane.Position < nearestPane.Position))
                {
                    nearestPane = pane;
                }
            }
            else
            {
                // Moving backward picks the largest position less than the current one. For the
                // same siblings, the result is 0.
                if (pane.Position < paneViewModel.Position)
                {
                    if (nearestPane == null || pane.Position > nearestPane.Position)
                    {
                        nearestPane = pane;
                    }
                }
            }
        }

        if (nearestPane == null)
        {
            // When no sibling fits, the search repeats from the parent pane, so content can cross
            // into a neighbouring branch of the tree.
            if (parentViewModel is WorkspacePaneViewModel parentWorkspacePaneViewModel)
            {
                nearestPane = GetTargetWorkspacePane(parentWorkspacePaneViewModel, getNextPane);
            }
            else if (parentViewModel is WorkspaceViewModel && validTargetPanes.Count() > 1)
            {
                nearestPane = getNextPane ? validTargetPanes.OrderBy(pane => pane.Position).First() : validTargetPanes.OrderBy(pane => pane.Position).Last();
            }
        }

        if (nearestPane == null)
        {
            return null;
        }

        // The chosen neighbour may be a split pane, so the search descends to a leaf on the side
        // nearest the starting point.
        return GetFirstOrLastChildPane(nearestPane, getNextPane, validTargetPaneKinds);
    }

    private static WorkspacePaneViewModel? GetFirstOrLastChildPane(WorkspacePaneViewModel paneViewModel, bool getFirstPane, List<WorkspacePaneKind> validTargetPaneKinds)
    {
        // A pane without child panes is a leaf and can receive content directly.
        if (paneViewModel.WorkspacePanes.Count == 0)
        {
            return paneViewModel;
        }

        // Moving forward enters the first child by position and moving backward enters the last,
        // considering only allowed kinds. If no child has an allowed kind, the whole lookup yields
        // null.
        WorkspacePaneViewModel? childPane = getFirstPane ? paneViewModel.WorkspacePanes.Where(pane => validTargetPaneKinds.Contains(pane.PaneKind)).OrderBy(pane => pane.Position).FirstOrDefault() : paneViewModel.WorkspacePanes.Where(pane => validTargetPaneKinds.Contains(pane.PaneKind)).OrderBy(pane => pane.Position).LastOrDefault();

        if (childPane == null)
        {
            return null;
        }

        return GetFirstOrLastChildPane(childPane, getFirstPane, validTargetPaneKinds);
    }

    public static void ClearSingleChildPanes(WorkspacePaneViewModel paneViewModel, List<WorkspacePaneViewModel> removedPanes)
    {
        // Only a leaf pane can be collapsed; a pane that still has child panes is left as is.
        if (paneViewModel.WorkspacePanes.Count > 0)
        {
            return;
        }

        if (paneViewModel.ParentViewModel is WorkspacePaneViewModel parentWorkspacePaneViewModel)
        {
            WorkspacePaneViewModel? containingRightPaneViewModel = paneViewModel.ParentViewModel as WorkspacePaneViewModel;
            // Children of a center pane are never collapsed, which keeps the center layout intact.
            if (containingRightPaneViewModel?.PaneKind == WorkspacePaneKind.CenterPane)
            {
                return;
            }

            // Collapse applies only when this pane is its parent's single child and the parent
            // holds no contents of its own. For example, if pane A's only child is B holding two
            // contents, both move into A and B is removed.
            if (parentWorkspacePaneViewModel.WorkspacePanes.Count == 1 && parentWorkspacePaneViewModel.WorkspacePaneContents.Count == 0)
            {
                foreach (WorkspacePaneContentViewModel paneContent in paneViewModel.WorkspacePaneContents)
                {
                    parentWorkspacePaneViewModel.AddPaneContentAsChild(paneContent);
                }

                parentWorkspacePaneViewModel.RemoveItemFromWorkspacePanes(paneViewModel);

                ViewModelCache.RemoveViewModelInstanceFromCache(paneViewModel.InstanceId);
                removedPanes.Add(paneViewModel);

                // The parent now has no child panes, so the check repeats one level up until a
                // parent has siblings, contents or the center kind.
                ClearSingleChildPanes(parentWorkspacePaneViewModel, removedPanes);
            }
        }
    }
}
