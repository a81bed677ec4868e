/*
 * Deletes a functional scope assignment from a project group through the base delete command, then
 * refreshes the views that show it. CanExecute blocks the delete while an enclosing project users
 * view has a selection but is not in administrative mode. The confirm caption and question come
 * from localization, with fixed English fallbacks.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ProjectGroupFunctionalScopeAssignmentViewDeleteCommand : DeleteViewCmd<ProjectGroupFunctionalScopeAssignmentViewModel>
    {
        #region Overrides of DeleteViewCmd<ProjectGroupFunctionalScopeAssignmentViewModel>

        public override void Execute(ProjectGroupFunctionalScopeAssignmentViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);

            // Collects every top-most view model whose auto refresh is on and adds the active
            // project. A null entry is dropped, so a missing active project is skipped. These are
            // refreshed with their loaded children, after the base delete and before
            // UpdateActiveProfile.
            List<ViewModel> activeViewModels = ViewModelFactory.GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled).ToList();
            activeViewModels.Add(WorkspaceService.GetActiveProject());
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(activeViewModels.Where(vm => vm != null), true);
            WorkspaceService.UpdateActiveProfile();
        }

        public override bool CanExecute(ProjectGroupFunctionalScopeAssignmentViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            var projectUsersView = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(contextViewModel);
            // No parent ProjectUsersViewModel, or one with no selected item, leaves the command
            // enabled.
            if (projectUsersView != null && projectUsersView.SelectedItem != null && !projectUsersView.IsAdministrativeMode)
                return false;

            return true;
        }

        protected override string GetConfirmCaption(ProjectGroupFunctionalScopeAssignmentViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("ProjectGroupFunctionalScopeAssignmentViewDeleteCommand_ConfirmCaption");
            // A localized result starting with '@' is replaced by the fixed English caption;
            // GetConfirmQuestion below applies the same rule to its question.
            if (result.StartsWith("@"))
            {
                result = "Remove Functional Scope from Group";
            }
            return result;
        }

        protected override string GetConfirmQuestion(ProjectGroupFunctionalScopeAssignmentViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("ProjectGroupFunctionalScopeAssignmentViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to remove the functional scope from the group?";
            }
            return result;
        }
        #endregion
    }
}
