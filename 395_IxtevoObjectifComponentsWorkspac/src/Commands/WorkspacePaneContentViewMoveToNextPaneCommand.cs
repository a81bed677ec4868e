using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// This <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/> moves the <paramref name="contextViewModel"/>
    /// to its next sibling <see cref="WorkspacePaneViewModel"/> in the parent pane.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(500)]
    public class WorkspacePaneContentViewMoveToNextPaneCommand : ViewModelCommand<WorkspacePaneContentViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
        {
            Init(contextViewModel, contextView, new List<WorkspacePaneViewModel>());
        }

        /// <summary>
        /// This method moves the <paramref name="contextViewModel"/> to its next sibling <see cref="WorkspacePaneViewModel"/>
        /// in the parent pane.
        /// </summary>
        /// <param name="contextViewModel">The contents of this <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand{T}"/></param>
        /// <param name="contextView">The context view</param>
        /// <param name="removedPanes">The list of removed panes</param>
        /// <returns>The moved content</returns>
        public WorkspacePaneContentViewModel Init(WorkspacePaneContentViewModel contextViewModel, object contextView, List<WorkspacePaneViewModel> removedPanes)
        {
            // Returns what the service returns. Panes the service removes on the way are added to
            // removedPanes.
            return WorkspacePaneService.MoveContentToNextPane(contextViewModel, removedPanes);
        }
    }
}
