using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This command removes pane contents whose Content is null and drops any panes this leaves
    /// empty.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(800)]
    public class WorkspaceViewRemoveInvalidContentsCommand : ViewModelCommand<WorkspaceViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspaceViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView);
        }

        /// <summary>
        /// Checks a <see cref="WorkspaceViewModel"/> for any <see cref="WorkspacePaneContentViewModel"/>s that have no valid <see cref="WorkspacePaneContentViewModel.Content"/> and removes them from the <see cref="WorkspaceViewModel"/>.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="WorkspaceViewModel"/> to check for invalid <see cref="WorkspacePaneContentViewModel"/>s.</param>
        /// <param name="contextView">The context view</param>
        /// <returns>Indicates whether the <see cref="WorkspaceViewModel"/> has been cleared of invalid <see cref="WorkspacePaneContentViewModel"/>s.</returns>
        public bool Init(WorkspaceViewModel contextViewModel, object contextView)
        {
            // The list is materialized first, because the loop below changes the pane collections
            // being searched.
            var invalidContents = contextViewModel.WorkspacePanes.WithChildren(pane => pane.WorkspacePanes)
                                                                     .SelectMany(pane => pane.WorkspacePaneContents.Where(paneContent => paneContent.Content == null)).ToList();

            if (!invalidContents.Any())
            {
                // Returns false when nothing was invalid, so callers can tell that the workspace
                // was not changed.
                return false;
            }

            var removedPanes = new List<WorkspacePaneViewModel>();
            foreach (var contentViewModel in invalidContents)
            {
                // A content whose parent pane has already gone is skipped.
                if (contentViewModel.ParentViewModel is WorkspacePaneViewModel parentViewModel)
                {
                    parentViewModel.RemoveItemFromWorkspacePaneContents(contentViewModel);

                    ViewModelFactory.RemoveViewModelInstanceFromFactory(contentViewModel, true);
                    ViewModelCache.RemoveViewModelInstanceFromCache(contentViewModel.InstanceId);

                    // removedPanes is shared across the loop, so a pane that has already been
                    // removed is known to later calls.
                    WorkspacePaneService.RemovePaneIfEmpty(parentViewModel, removedPanes);
                }
            }

            return true;
        }
    }
}
