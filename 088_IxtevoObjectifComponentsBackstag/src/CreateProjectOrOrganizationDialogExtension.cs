/*
 * Provides extension methods for create-organization and create-project dialog models. They check
 * that such a model has organizations to create under and report a refusal when it has none, and
 * they preselect a target organization in an organization tree. On refusal, a shared handler can
 * reset the override cursor and remove the model from the factory. It then shows a localized
 * message box when the workspace is hidden, or throws an exception carrying the raw message key
 * when the workspace is visible. Which keys are used depends on whether a project is being created
 * and on its ProjectStereoType.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Provider method to support preselection during the initial population of the view model.
    /// </summary>
    public static class CreateProjectOrOrganizationDialogExtension
    {
        #region Private

        /// <summary>
        /// These constants are localization keys, not display text; they are localized for the
        /// message box but placed raw into the thrown exception.
        /// </summary>
        private const string CreateOrganizationErrorCaption = "CreateOrganization_Error_Caption";

        private const string CreateOrganizationErrorMessage = "CreateOrganization_Error_NoRights";

        private const string CreateProjectErrorCaption = "CreateProject_Error_Caption";

        private const string CreateProjectErrorMessage = "CreateProject_Error_NoRights";

        private const string CreatePortfolioErrorCaption = "CreatePortfolio_Error_Caption";

        private const string CreatePortfolioErrorMessage = "CreatePortfolio_Error_NoRights";

        private const string CreateProgramErrorCaption = "CreateProgram_Error_Caption";

        private const string CreateProgramErrorMessage = "CreateProgram_Error_NoRights";
        
        #endregion Private

        /// <summary>
        /// To expand nodes where the target organization is a child.
        /// </summary>
        /// <param name="contextOrganizations">The organizations to be case checked.</param>
        /// <param name="selectedOrganizationId">The target organization to display distinctive.</param>
        public static void PreselectAndExpandOrganization(this ReadOnlyObservableCollection<OrganizationViewModel> contextOrganizations, [CanBeNull] EntityId selectedOrganizationId )
        {
            // A null id means there is nothing to preselect, and the tree keeps its current state.
            if (selectedOrganizationId == null)
            {
                return;
            }

            // A null or empty collection returns early, before any recursion.
            if (contextOrganizations == null || contextOrganizations.Count == 0)
            {
                return;
            }

            // The bool result is discarded; if the id is not found, the tree is simply left
            // unchanged.
            contextOrganizations.InternalPreselectAndExpandOrganization(selectedOrganizationId);
        }

        /// <summary>
        /// Validate if chosen operation was successful.
        /// </summary>
        public static bool AssertCanCreateOrganization(this CreateOrganizationViewModel createOrganizationViewModel, bool resetOverrideCursor, bool removeViewModelFromFactory)
        {
            // A null model or an empty Organizations list counts as lacking rights; a model with 0
            // organizations returns false once the error has been handled.
            if (createOrganizationViewModel?.Organizations != null && createOrganizationViewModel.Organizations.Count != 0)
            {
                return true;
            }
            
            // Passes isCreateProject false, so the organization keys are chosen and the Project
            // stereotype passed here is never looked at.
            HandleAssertCanCreateProjectOrOrganizationError(createOrganizationViewModel,
                                                            resetOverrideCursor,
                                                            removeViewModelFromFactory,
                                                            false,
                                                            ProjectStereoType.Project);
            return false;
        }

        /// <summary>
        /// Validate if chosen operation was successful.
        /// </summary>
        public static bool AssertCanCreateProject(this CreateProjectViewModel createProjectViewModel, bool resetOverrideCursor, bool removeViewModelFromFactory)
        {
            if (createProjectViewModel?.Organizations != null && createProjectViewModel.Organizations.Count != 0)
            {
                return true;
            }
            // The model's TargetStereoType picks the project, portfolio or program keys.
            HandleAssertCanCreateProjectOrOrganizationError(createProjectViewModel,
                                                            resetOverrideCursor,
                                                            removeViewModelFromFactory,
                                                            true,
                                                            createProjectViewModel.TargetStereoType);

            return false;
        }

        /// <summary>
        /// Validate if chosen operation was successful; with the associated operations shown, a
        /// refusal also resets the cursor and removes the view model from the factory.
        /// </summary>
        public static bool AssertCanCreateProject(this CreateProjectViewModel createProjectViewModel, bool associatedOperationsShown)
        {
            // One flag drives both actions: true resets the cursor and removes the model from the
            // factory, false does neither.
            return AssertCanCreateProject(createProjectViewModel, associatedOperationsShown, associatedOperationsShown);
        }

        private static void HandleAssertCanCreateProjectOrOrganizationError(ViewModel contextViewModel, bool resetOverrideCursor, bool removeViewModelFromFactory, bool isCreateProject, ProjectStereoType targetStereoType)
        {
            // The cursor is reset first so that it is not left in its overridden state when the
            // message box or exception follows.
            if (resetOverrideCursor)
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
                
            // Removal happens before the message or exception, so the refused model is taken out
            // on both paths.
            if (removeViewModelFromFactory)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            }
            
            // With the workspace hidden, a message box appears and the method returns, so the
            // caller returns false. With the workspace visible, an exception is thrown and the
            // caller never returns false.
            if (!ApplicationService.WorkspaceIsVisible)
            {
                InternalShowErrorMessageBoxForRights(isCreateProject, targetStereoType);
            }
            else
            {
                throw new Exception(isCreateProject ? GetProjectErrorMessageLocalization(targetStereoType) : CreateOrganizationErrorMessage);
            }
        }
        
        private static void InternalShowErrorMessageBoxForRights(bool isProjectContext, ProjectStereoType targetStereoType)
        {
            // The message and caption are chosen by the same flag, so they always belong together.
            string errorMessage = isProjectContext ? GetProjectErrorMessageLocalization(targetStereoType) : CreateOrganizationErrorMessage;
            string errorCaption = isProjectContext ? GetProjectErrorCaptionLocalization(targetStereoType) : CreateOrganizationErrorCaption;

            var localizationErrorMessage = LocalizationService.Localize(errorMessage);
            var localizationErrorCaption = LocalizationService.Localize(errorCaption);

            ViewModelService.ViewService.ShowMessageBox(localizationErrorMessage, localizationErrorCaption, null);
        }

        /// <summary>
        /// Any stereotype other than Project or Portfolio falls to the program key; for example,
        /// Portfolio yields "CreatePortfolio_Error_NoRights".
        /// </summary>
        private static string GetProjectErrorMessageLocalization(ProjectStereoType targetStereoType)
        {
            switch (targetStereoType)
            {
                case ProjectStereoType.Project:
                    return CreateProjectErrorMessage;
                case ProjectStereoType.Portfolio:
                    return CreatePortfolioErrorMessage;
                default:
                    return CreateProgramErrorMessage;
            }
        }

        /// <summary>
        /// Follows the same case order as the message selection, so each caption matches its
        /// message.
        /// </summary>
        private static string GetProjectErrorCaptionLocalization(ProjectStereoType targetStereoType)
        {
            switch (targetStereoType)
            {
                case ProjectStereoType.Project:
                    return CreateProjectErrorCaption;
                case ProjectStereoType.Portfolio:
                    return CreatePortfolioErrorCaption;
                default:
                    return CreateProgramErrorCaption;
            }
        }

        /// <summary>
        /// Returns true when the target was found in this subtree. Ids are compared with
        /// EqualsIgnoreVersion, and organizations with a null EntityId are skipped.
        /// </summary>
        private static bool InternalPreselectAndExpandOrganization(this ReadOnlyObservableCollection<OrganizationViewModel> contextOrganizations, EntityId selectedOrganizationId)
        {
            // Common level preselection separate from expansion to avoid mixing in complex filter procedure on child structures.
            OrganizationViewModel organizationOnSameLevel = contextOrganizations
                .FirstOrDefault(o => o.EntityId != null && o.EntityId.EqualsIgnoreVersion(selectedOrganizationId));
            
            // Only the first match at this level is selected, and nothing at this level is
            // expanded.
            if (organizationOnSameLevel != null)
            {
                organizationOnSameLevel.IsSelected = true;
                return true;
            }
            
            // further recursive overlap with duplicate organizations data is possible.
            foreach (var childOrganization in contextOrganizations)
            {
                // abort and expand current organization path as branch with expanded preselected child.
                if (childOrganization.ChildOrganizations.InternalPreselectAndExpandOrganization(selectedOrganizationId))
                {
                    // Expansion happens only along the path to the match. For target C under B
                    // under A: the top level has no match, so the search recurses into A's
                    // children and then B's children, selects C, and returns true. B is expanded,
                    // and then A.
                    childOrganization.IsExpanded = true;
                    return true;
                }
            }
            
            // No match in this subtree; no node here was selected or expanded.
            return false;
        }
    }
}
