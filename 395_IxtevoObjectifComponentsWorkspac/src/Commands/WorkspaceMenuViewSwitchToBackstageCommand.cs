/*
 * Leaves the workspace for the backstage. Floating panes are hidden, the user board is loaded when
 * the configured backstage content is not already showing, editing mode is turned off, and the
 * workspace is hidden.
 */
using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// Command for switching from workspace into backstage.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class WorkspaceMenuViewSwitchToBackstageCommand : ViewModelCommand<WorkspaceMenuViewModel>
    {
        /// <summary>
        /// Performs the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(WorkspaceMenuViewModel contextViewModel, object contextView)
        {
            // Close possible opened paned.
            WpfViewService.PaneService.HideFloatingPanes();

            // Show Backstage menu when current Content is set
            switch (ApplicationService.ApplicationSettings.BackstageContentSettings.BackstageContentKind)
            {
                // ShowDefault is handled like ShowUserBoard, and the board is loaded only when it
                // is not already visible.
                case Enumerations.BackstageContentKind.ShowDefault:
                case Enumerations.BackstageContentKind.ShowUserBoard:
                    {
                        if (!ApplicationService.Backstage.IsUserBoardVisible)
                        {
                            BackstageService.LoadUserBoard();
                        }

                        break;
                    }

                // The board is loaded when the backstage has no content, when the content has no
                // id, or when that id differs from the configured dashboard id with versions
                // ignored. Example: the same entity with another version counts as a match, so
                // nothing is loaded.
                case Enumerations.BackstageContentKind.ShowDashBoard:
                    {
                        if (ApplicationService.Backstage.BackstageContent == null ||
                            ApplicationService.Backstage.BackstageContent.EntityId == null ||
                            !EntityId.AreEqualIgnoreVersion(
                                ApplicationService.ApplicationSettings.BackstageContentSettings.ContentDashBoardId,
                                ApplicationService.Backstage.BackstageContent.EntityId))
                        {
                            BackstageService.LoadUserBoard();
                        }

                        break;
                    }
            }

            // Reached for every content kind, including kinds the switch does not handle, so
            // editing mode is always cleared before the workspace is hidden.
            ApplicationService.Backstage.IsEditingUserBoard = false;

            // Switch to backstage
            ApplicationService.WorkspaceIsVisible = false;
        }
    }
}
