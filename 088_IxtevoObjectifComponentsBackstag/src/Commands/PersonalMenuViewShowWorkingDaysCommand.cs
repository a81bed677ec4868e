/*
 * Shows the active user's working days view in the workspace, first opening the user's
 * organization workspace when no workspace context is active. Execute runs the whole sequence
 * itself. It makes the workspace visible and forces a wait cursor. If needed, it loads the
 * organization through the QueryUserOrganization operation. It then queries and caches the working
 * days view model at ViewModelQueryDepth and opens it as a document. QueryViewModelToProceed
 * repeats only the query-and-cache part.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using PersonalMenuViewModel = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PersonalMenuViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewShowWorkingDaysCommand : ProceedToNextViewCmd<PersonalMenuViewModel, UserWorkingDaysViewModel>
    {
        public override void Execute(PersonalMenuViewModel contextViewModel, object contextView)
        {
            var activeUser = ApplicationService.ActiveUser.ToViewModel();
            // Without an active user nothing happens, and the workspace visibility is left
            // unchanged.
            if (null == activeUser) { return; }

            // The workspace is made visible before the context checks, so it stays visible even if
            // the command stops early.
            ApplicationService.WorkspaceIsVisible = true;
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonalMenuViewModel));

                if (null == WorkspaceService.GetActiveContext())
                {
                    WorkspaceService.OpenOrganizationWorkspace(ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService",
                        "QueryUserOrganization", activeUser,
                        contextViewModel, Enumerable.Empty<ViewModel>()));
                }

                // Opening the organization workspace can still leave no active context; in that
                // case the command stops here, and the finally block still resets the cursor.
                if (null == WorkspaceService.GetActiveContext()) { return; }

                var queryViewModel = ViewModelService.QueryViewModel<UserWorkingDaysViewModel>(activeUser, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(queryViewModel);
                WpfViewService.PaneService.OpenInDocumentContentHost(queryViewModel);

            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(PersonalMenuViewModel contextViewModel)
        {
            if (null == contextViewModel) { return false; }
            return ApplicationService.ActiveUser != null;
        }

        /// <inheritdoc />
        public override UserWorkingDaysViewModel QueryViewModelToProceed(PersonalMenuViewModel contextViewModel)
        {
            var activeUser = ApplicationService.ActiveUser.ToViewModel();
            if (null == activeUser) { return null; }

            var queryViewModel = ViewModelService.QueryViewModel<UserWorkingDaysViewModel>(activeUser, ViewModelQueryDepth);
            ViewModelCache.CacheViewModel(queryViewModel);
            return queryViewModel;
        }
    }
}
