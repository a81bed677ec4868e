/*
 * Opens the project or organization a user board tile points to. When that entity is already the
 * active workspace, OpenElement makes the workspace visible again, and for projects it also shows
 * the floating panes. Otherwise it opens the entity's workspace inside OpenContextWorkspace. That
 * helper shows a wait cursor and restores the previous visibility when opening fails. Entity types
 * other than project and organization are ignored.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Delete), IsSessionContextIndependent]
    public class UserBoardTileViewOpenCommand : ViewModelCommand<UserBoardTileViewModel>
    {
        /// <summary>
        /// The entity type is matched by its full type name as a string. Any other type id falls
        /// through every branch and nothing happens.
        /// </summary>
        internal static void OpenElement(EntityId elementId)
        {
            // A tile with no element id does nothing.
            if (elementId == null) return;

            if (elementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                if (IsContextWorkspaceActive(elementId, WorkspaceService.GetActiveProject()))
                {
                    // Floating panes are shown again only on the project path.
                    WpfViewService.PaneService.ShowFloatingPanes();
                    ApplicationService.WorkspaceIsVisible = true;
                }
                else OpenContextWorkspace(() => WorkspaceService.OpenProjectWorkspace(elementId));
            }
            else if (elementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                if (IsContextWorkspaceActive(elementId, WorkspaceService.GetActiveOrganization()))
                    ApplicationService.WorkspaceIsVisible = true;
                else OpenContextWorkspace(() => WorkspaceService.OpenOrganizationWorkspace(elementId));
            }
        }

        public override void Execute(UserBoardTileViewModel contextViewModel, object contextView)
        {
            OpenElement(contextViewModel.ElementId);
        }

        /// <summary>
        /// Returns true when the tile's Project/Organization has the same EntityId as the currently open one.
        /// </summary>
        private static bool IsContextWorkspaceActive(EntityId entityIdOfContextToOpen, ViewModel currentlyActiveContext)
        {
            // When nothing is active, the left side is null, and because elementId was checked as
            // non-null the result is false, so the workspace is opened.
            return currentlyActiveContext?.EntityId == entityIdOfContextToOpen;
        }

        private static void OpenContextWorkspace(Func<bool> openContextWorkspaceFunction)
        {
            // The visibility is saved before it is changed so it can be restored on failure.
            var previousWorkspaceStateVisible = ApplicationService.WorkspaceIsVisible;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UserBoardTileViewModel));
            try
            {
                // The workspace is made visible before the open call runs.
                ApplicationService.WorkspaceIsVisible = true;
                // A false result from the open function counts as failure and restores the saved
                // visibility.
                if (!openContextWorkspaceFunction())
                    ApplicationService.WorkspaceIsVisible = previousWorkspaceStateVisible;
            }
            catch
            {
                // Any exception is absorbed here after the visibility is restored, so it does not
                // reach the caller.
                ApplicationService.WorkspaceIsVisible = previousWorkspaceStateVisible;
            }
            finally
            {
                // The cursor override is reset on every path, including after an exception.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
