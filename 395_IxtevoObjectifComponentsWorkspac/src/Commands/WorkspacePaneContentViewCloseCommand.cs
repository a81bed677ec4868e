using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> removes the
    /// <see cref="WorkspacePaneContentViewModel"/> from its parent <see cref="WorkspacePaneViewModel"/>.
    /// If the parent <see cref="WorkspacePaneViewModel"/> is empty the parent is also removed.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    public class WorkspacePaneContentViewCloseCommand : ViewModelCommand<WorkspacePaneContentViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView, new List<WorkspacePaneViewModel>());
        }

        /// <summary>
        /// This method removes the <paramref name="contextViewModel"/> from the parent <see cref="WorkspacePaneViewModel"/>.
        /// If there are no more <see cref="WorkspacePaneContentViewModel"/> in the <see cref="WorkspacePaneViewModel.WorkspacePaneContents"/>
        /// list, the parent <see cref="WorkspacePaneViewModel"/> is also removed.
        /// </summary>
        /// <param name="contextViewModel">The parent <see cref="WorkspacePaneContentViewModel"/> of the <see cref="WorkspacePaneContentViewModel.Content"/> to remove</param>
        /// <param name="contextView">The context view</param>
        /// <param name="removedPanes">The list of <see cref="WorkspacePaneViewModel"/> that have already been removed</param>
        public void Init(WorkspacePaneContentViewModel contextViewModel, object contextView, List<WorkspacePaneViewModel> removedPanes)
        {
            // Content that is not hosted in a pane has nothing to close from, so the call does
            // nothing, matching CanExecute.
            if (!(contextViewModel.ParentViewModel is WorkspacePaneViewModel parentViewModel))
            {
                return;
            }

            // The content is detached before it is released, so the pane no longer lists an
            // instance that the factory and cache have dropped.
            parentViewModel.RemoveItemFromWorkspacePaneContents(contextViewModel);

            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            ViewModelCache.RemoveViewModelInstanceFromCache(contextViewModel.InstanceId);

            // Only a non-null content is released; a pane content without content still gets its
            // own entries removed above.
            if (contextViewModel.Content != null)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.Content, true);
                ViewModelCache.RemoveViewModelInstanceFromCache(contextViewModel.Content.InstanceId);
            }

            // This must run after the removal, because the pane is only empty once the closed
            // content has left it.
            WorkspacePaneService.RemovePaneIfEmpty(parentViewModel, removedPanes);

            // When the parent pane was removed and its own parent now holds a single child pane,
            // that child is passed on so the extra nesting level can be collapsed. Panes already
            // in removedPanes are skipped.
            if (removedPanes.Contains(parentViewModel) && parentViewModel.ParentViewModel is WorkspacePaneViewModel parentPaneViewModel && !removedPanes.Contains(parentPaneViewModel) && parentPaneViewModel.WorkspacePanes.Count == 1)
            {
                var childPaneViewModel = parentPaneViewModel.WorkspacePanes.First();
                WorkspacePaneService.ClearSingleChildPanes(childPaneViewModel, removedPanes);
            }
        }

        /// <inheritdoc/>
        public override bool CanExecute(WorkspacePaneContentViewModel contextViewModel)
        {
            return contextViewModel.ParentViewModel is WorkspacePaneViewModel;
        }
    }
}
