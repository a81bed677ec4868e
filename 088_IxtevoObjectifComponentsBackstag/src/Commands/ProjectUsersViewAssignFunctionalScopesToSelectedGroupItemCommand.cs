/*
 * Assigns functional scopes chosen in a dialog to the group selected in a project users view, then
 * refreshes the affected views. QueryDialog runs the browse operation for the selected item, using
 * the filter from GetFilters to exclude scopes the selected group or member group already has.
 * ProcessSelection creates one assignment per checked scope and refreshes. The command is enabled
 * only in administrative mode with a project group selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUsersViewAssignFunctionalScopesToSelectedGroupItemCommand : SelectFromDialogAndProcessCmd<ProjectUsersViewModel, AssignableFunctionalScopesDialogModel>
    {
        #region Overrides of DataOperationCmd<ModelViewModel,EntityGridViewModel,EntityGridDialogModel>

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseAssignableFunctionalScopes";

        /// <summary>
        /// Returns an empty sequence, never null, on every path.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectUsersViewModel contextViewModel, AssignableFunctionalScopesDialogModel dialogModel)
        {
            ViewModel selectedProjectUser = contextViewModel.SelectedItem;
            if (selectedProjectUser == null)
                return Enumerable.Empty<ViewModel>();

            // Deferred query: IsSelected is read once by Any and again when an assign method
            // enumerates it.
            var selectedProfiles = dialogModel.FunctionalScopes.Where(p => p.IsSelected);

            if (selectedProfiles.Any())
            {
                // Only a group entry or a member group takes assignments; any other selected item
                // returns at once and skips both refreshes.
                if (selectedProjectUser is ProjectGroupEntryViewModel)
                    AssignProfilesToGroup(selectedProfiles, (ProjectGroupEntryViewModel) selectedProjectUser);
                else if (selectedProjectUser is ProjectGroupMemberGroupViewModel)
                    AssignProfilesToMemberGroup(selectedProfiles, (ProjectGroupMemberGroupViewModel)selectedProjectUser);
                else
                    return Enumerable.Empty<ViewModel>();

                List<ViewModel> viewModelsToRefresh = new List<ViewModel>();
                viewModelsToRefresh.Add(selectedProjectUser);
                // Only the selected item is updated. The include set is the selected item and the
                // active project, unioned with every project user, with duplicates removed by
                // Union.
                IEnumerable<ViewModel> includeViewModels = new List<ViewModel>(){selectedProjectUser,WorkspaceService.GetActiveProject()}.Union(contextViewModel.ProjectUsers);
                ViewModelService.UpdateAndQueryViewModels(viewModelsToRefresh,includeViewModels);
            }

            // Runs even when no scope was checked. Top-most auto-refreshing view models plus the
            // active project, minus nulls, are refreshed with their loaded children.
            List<ViewModel> activeViewModels = ViewModelFactory.GetViewModels(vm => vm.IsTopMostViewModel && !vm.IsAutoRefreshDisabled).ToList();
            activeViewModels.Add(WorkspaceService.GetActiveProject());
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(activeViewModels.Where(vm => vm != null), true);
            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Creates one functional scope assignment per scope and sets its FunctionalScopeId to the
        /// scope's EntityId; AssignProfilesToMemberGroup does the same on a member group.
        /// </summary>
        private void AssignProfilesToGroup(IEnumerable<AssignableFunctionalScopeViewModel> profilesToAssign,ProjectGroupEntryViewModel projectGroupViewModel)
        {
            foreach (var functionalScope in profilesToAssign)
            {
                var projectGroupFunctionalScopeViewModel = projectGroupViewModel.CreateItemInFunctionalScopeAssignments(true);
                projectGroupFunctionalScopeViewModel.FunctionalScopeId = functionalScope.EntityId;
            }
        }

        private void AssignProfilesToMemberGroup(IEnumerable<AssignableFunctionalScopeViewModel> profilesToAssign,ProjectGroupMemberGroupViewModel projectGroupViewModel)
        {
            foreach (var functionalScope in profilesToAssign)
            {
                var projectGroupFunctionalScopeViewModel = projectGroupViewModel.CreateItemInFunctionalScopeAssignments(true);
                projectGroupFunctionalScopeViewModel.FunctionalScopeId = functionalScope.EntityId;
            }
        }

        /// <summary>
        /// Returns null without a selected item. Otherwise it passes the selected item as both
        /// context arguments; a result of another type also yields null through the as cast.
        /// </summary>
        public override AssignableFunctionalScopesDialogModel QueryDialog(ProjectUsersViewModel contextViewModel)
        {
            ViewModel selectedProjectUserModel = contextViewModel.SelectedItem;
            if (selectedProjectUserModel == null)
                return null;

            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, selectedProjectUserModel, selectedProjectUserModel, GetFilters(contextViewModel), Enumerable.Empty<ViewModel>()) as AssignableFunctionalScopesDialogModel;
        }

        /// <summary>
        /// Enabled only with a SelectedProjectGroup and administrative mode, whereas QueryDialog
        /// and ProcessSelection read SelectedItem.
        /// </summary>
        public override bool CanExecute(ProjectUsersViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            if (contextViewModel.SelectedProjectGroup == null)
                return false;

            return contextViewModel.IsAdministrativeMode;
        }        

        /// <summary>
        /// Being an iterator, it builds the filter, and raises its exception, only when enumerated.
        /// QueryDialog checks SelectedItem first, so that path does not reach the throw.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ProjectUsersViewModel contextViewModel)
        {
            yield return CreateAlreadyIncludedScopesFilter(contextViewModel);
        }

        private Filter CreateAlreadyIncludedScopesFilter(ProjectUsersViewModel contextViewModel)
        {
            var selectedProjectUser = contextViewModel.SelectedItem;
            if (selectedProjectUser == null)
                throw new InvalidOperationException("There must be an item selected.");

            // A selected item of any other type leaves this empty, giving an empty id parameter.
            IEnumerable<ProjectGroupFunctionalScopeAssignmentViewModel> functionalScopeAssignments = Enumerable.Empty<ProjectGroupFunctionalScopeAssignmentViewModel>();
            if (selectedProjectUser is ProjectGroupEntryViewModel)
                functionalScopeAssignments = ((ProjectGroupEntryViewModel)selectedProjectUser).FunctionalScopeAssignments;
            else if (selectedProjectUser is ProjectGroupMemberGroupViewModel)
                functionalScopeAssignments = ((ProjectGroupMemberGroupViewModel)selectedProjectUser).FunctionalScopeAssignments;

            var functionalScopeIds = functionalScopeAssignments.Select(scope => scope.FunctionalScopeId.Id);
            // Ids are pipe-joined, so existing scopes 12 and 30 give "12|30". The ElementHasIdIn
            // predicate below is negated over that list.
            string functionalScopeIdsFilterParam = string.Join("|", functionalScopeIds);

            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = functionalScopeIdsFilterParam,
                    Negate = true
                }
            };
        }

        #endregion
    }
}
