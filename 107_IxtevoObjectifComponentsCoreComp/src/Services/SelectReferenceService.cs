/*
 * Builds and reads reference-selection browser dialogs for user properties. QueryDialog chooses a
 * browser-service operation, an input model and filters from the reference context. It runs the
 * operation and then calls SetupDialog, which expands the browser to the current reference and
 * applies the accepted stereotype hierarchy. After the dialog is shown, ProcessSelection reads the
 * chosen element from whichever dialog type was returned. It resolves the element's name and
 * passes the id and name to an update callback. If nothing was chosen, it passes two nulls, which
 * clears the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Extended service for retrieving BrowserInfo, loading data and processing selection.
    /// </summary>
    public static class SelectReferenceService
    {
        #region Constants

        private const string browserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string queryProjectUserBrowserAndPreloadFirstInput = "QueryProjectUserBrowserAndPreloadFirstInput";
        private const string queryOrganizationBrowserForSelectElement = "QueryOrganizationBrowserForSelectElement";
        private const string queryBrowserForSelectElementOrActivity = "QueryBrowserForSelectElementOrActivity";

        #endregion Constants

        #region Public methods

        /// <summary>
        /// Retrieves browser information from the browser service and loads data provider.
        /// </summary>
        /// <param name="commandContext"></param>
        /// <returns>BrowserInfo.</returns>
        public static ViewModel QueryDialog(UserPropertyViewModel commandContext)
        {
            // The context entity comes from the property's parent view model. No explicit context
            // view model is passed, so the input model also serves as the operation's context.
            return QueryDialog(
                commandContext.ValueAsReferenceId,
                commandContext.AcceptedStereoTypeHierarchy,
                commandContext.AcceptedStereoTypeHierarchicalId,
                commandContext.ReferenceContext,
                GetContextEntityId(commandContext),
                null);
        }

        /// <summary>
        /// Retrieves browser information from the browser service and loads data provider.
        /// </summary>
        /// <param name="referenceId">The reference id.</param>
        /// <param name="acceptedStereoTypeHierarchy">The accepted stereotype id.</param>
        /// <param name="acceptedStereoTypeHierarchicalId">The accepted stereotype hierarchical id.</param>
        /// <param name="referenceContext">The reference context.</param>
        /// <param name="contextEntityId">The element id of the context element in case one exists. In case context
        /// is not element, this should be null.</param>
        /// <returns>BrowserInfo.</returns>
        public static ViewModel QueryDialog(EntityId referenceId, string acceptedStereoTypeHierarchy,
            string acceptedStereoTypeHierarchicalId, UserPropertyReferenceContext referenceContext,
            EntityId contextEntityId, ViewModel contextViewModel)
        {
            // The operation receives an empty parameter list. The current reference id serves both
            // as PreLoadedEntityId on the input model and as the node that SetupDialog expands.
            var parameters = new List<ViewModel>();
            var preselectedElementId = referenceId;
            var operationId = GetOperationId(referenceContext);
            var inputViewModel = GetInputViewModel(contextEntityId, referenceId, referenceContext);
            var filters = GetFilters(acceptedStereoTypeHierarchicalId, referenceContext, contextEntityId);

            // A caller-supplied context view model takes precedence. Without one, the freshly
            // built input model is used as the context.
            var selectDialog = ViewModelService.ExecuteOperation(
                browserServiceId,
                operationId,
                contextViewModel ?? inputViewModel,
                inputViewModel,
                filters,
                parameters);
            SetupDialog(acceptedStereoTypeHierarchy, selectDialog, preselectedElementId);
            return selectDialog;
        }

        /// <summary>
        /// Prefers the parent's own EntityId and falls back to its OwnerEntityId. Without a parent,
        /// or with neither id set, it returns null, and the browser input is then initialised with
        /// InitNew instead of Init.
        /// </summary>
        private static EntityId GetContextEntityId(UserPropertyViewModel commandContext)
        {
            if (commandContext.ParentViewModel == null)
            {
                return null;
            }
            if (commandContext.ParentViewModel.EntityId != null)
            {
                return commandContext.ParentViewModel.EntityId;
            }
            if (commandContext.ParentViewModel.OwnerEntityId != null)
            {
                return commandContext.ParentViewModel.OwnerEntityId;
            }
            return null;
        }

        /// <summary>
        /// Processes the selection of the select element or activity dialog and updates the provided owner
        /// of the user property. The provided value must also support serialization.
        /// </summary>
        /// <param name="commandContext">The user property whose value to update.</param>
        /// <param name="selectDialog">The select dialog.</param>
        public static void ProcessSelection(UserPropertyViewModel commandContext, object selectDialog)
        {
            // Discards the boolean result, so an invalid selection here simply leaves the property
            // unchanged.
            ProcessSelection(commandContext.UpdateValueAsReference, selectDialog);
        }

        /// <summary>
        /// Processes the selection of the select element or activity dialog and updates the provided owner
        /// of the user property. The user property binary data must provide a separate ID and name string value.
        /// </summary>
        /// <param name="updateReferenceAction">The update value action.</param>
        /// <param name="selectDialog">The select dialog.</param>
        public static bool ProcessSelection(
            Action<EntityId, string> updateReferenceAction,
            object selectDialog)
        {
            // selectionIsValid starts as true, so dialog types without a validity flag never
            // reject a selection.
            ViewModel selectedTarget = null;
            bool selectionIsValid = true;

            // The concrete dialog models are tested before the IBrowserWithSelectionValidation
            // interface. The plain ViewModel fallback comes last and takes the first selected
            // child. Any other object, including null, leaves selectedTarget null.
            var selectElementOrActivityDialog = selectDialog as SelectElementOrActivityDialogModel;
            if (selectElementOrActivityDialog != null)
            {
                selectedTarget = selectElementOrActivityDialog.SelectedElement;
                selectionIsValid = selectElementOrActivityDialog.SelectionIsValid;
            }
            else
            {
                var selectOrganizationElementDialog = selectDialog as SelectOrganizationElementDialogModel;
                if (selectOrganizationElementDialog != null)
                {
                    selectedTarget = selectOrganizationElementDialog.SelectedElement;
                    selectionIsValid = selectOrganizationElementDialog.SelectionIsValid;
                }
                else
                {
                    var selectProjectUserDialog = selectDialog as SelectProjectUserDialogModel;
                    if (selectProjectUserDialog != null)
                    {
                        selectedTarget = selectProjectUserDialog.SelectedElement;
                        selectionIsValid = selectProjectUserDialog.SelectionIsValid;
                    }
                    else
                    {
                        var iBrowserWithSelectionValidation = selectDialog as IBrowserWithSelectionValidation;
                        if (iBrowserWithSelectionValidation != null)
                        {
                            selectedTarget = iBrowserWithSelectionValidation.SelectedElement;
                            selectionIsValid = iBrowserWithSelectionValidation.SelectionIsValid;
                        }
                        else
                        {
                            var selectedTargetAsViewModel = selectDialog as ViewModel;
                            if (selectedTargetAsViewModel != null)
                            {
                                selectedTarget = selectedTargetAsViewModel.GetSelectedChildren(true).FirstOrDefault();
                            }
                        }
                    }
                }
            }

            // An invalid selection returns false only when something was actually selected. An
            // empty selection falls through and clears the reference.
            if (selectionIsValid == false && selectedTarget != null)
            {
                return false;
            }
            if (selectedTarget != null)
            {
                var name = "";
                // The name is read through reflection from any public property called Name,
                // because the selected view model types share no common name member here.
                var pi = selectedTarget.GetType().GetProperty("Name");
                if (pi != null)
                {
                    name = (string)pi.GetValue(selectedTarget, null);
                }
                // Falls back to querying the entity's context-with-name view model when the type
                // has no Name property or its value is null. If the entity id is missing or the
                // query yields null, the name stays an empty string.
                if (pi == null || name == null)
                {
                    if (selectedTarget.EntityId != null)
                    {
                        var name1 = ViewModelService.QueryViewModel<EntityContextWithNameViewModel>(selectedTarget.EntityId);
                        // Parsed as (name1 is null) is false, which is a non-null check.
                        if (name1 is null is false)
                        {
                            name = name1.Name;
                        }
                    }
                }
                updateReferenceAction(selectedTarget.EntityId, name);
            }
            else
            {
                updateReferenceAction(null, null);
            }
            return true;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Expansion happens for every dialog type whenever a reference was preset. The accepted
        /// hierarchy is then assigned by dialog type, and other types only get the expansion.
        /// </summary>
        private static void SetupDialog(
            string acceptedStereoTypeHierarchy,
            ViewModel selectDialog,
            EntityId preselectedElementId)
        {
            if (preselectedElementId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(selectDialog, preselectedElementId);
            }
            // A null, empty or whitespace hierarchy becomes an empty list, which the two
            // list-based dialog types receive.
            var stereotypeHierarchies = 
                string.IsNullOrWhiteSpace(acceptedStereoTypeHierarchy)
                ? new List<string>()
                : new List<string> { acceptedStereoTypeHierarchy };
            var selectElementOrActivityDialog = selectDialog as SelectElementOrActivityDialogModel;
            if (selectElementOrActivityDialog != null)
            {
                selectElementOrActivityDialog.AcceptedStereotypeHierarchies = stereotypeHierarchies;
                return;
            }
            var selectOrganizationElementDialog = selectDialog as SelectOrganizationElementDialogModel;
            if (selectOrganizationElementDialog != null)
            {
                selectOrganizationElementDialog.AcceptedStereotypeHierarchies = stereotypeHierarchies;
                return;
            }
            var projectUserDialog = selectDialog as SelectProjectUserDialogModel;
            if (projectUserDialog != null)
            {
                // The project-user dialog takes the raw string, so a null or whitespace value
                // reaches it unchanged.
                projectUserDialog.AcceptedStereotypeHierarchy = acceptedStereoTypeHierarchy;
            }
        }

        /// <summary>
        /// Only the ProjectUser context gets project-user filters. ElementFromOrganization and
        /// every other context get the element-or-activity filter, even though GetOperationId gives
        /// the organization context its own operation.
        /// </summary>
        private static IList<Filter> GetFilters(string acceptedStereoTypeHierarchicalId,
            UserPropertyReferenceContext referenceContext, EntityId contextEntityId)
        {
            if (referenceContext == UserPropertyReferenceContext.ProjectUser)
            {
                return GetProjectUserFilters(acceptedStereoTypeHierarchicalId);
            }
            return GetElementOrActivityFilters(acceptedStereoTypeHierarchicalId, contextEntityId);
        }

        /// <summary>
        /// Returns a single filter over IElement in all collections, whose condition requires a
        /// matching stereotype hierarchical id.
        /// </summary>
        private static IList<Filter> GetElementOrActivityFilters(string acceptedStereoTypeHierarchicalId,
             EntityId contextEntityId)
        {
            var filters = new List<Filter>();
            var selectElementOrActivityFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            var selectElementOrActivityFilterCondition = new CombinedCondition();
            selectElementOrActivityFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                Param = acceptedStereoTypeHierarchicalId
            });
            // With a context entity, a group is ANDed onto the stereotype check: the element is
            // not a Pattern, OR it lies in the pattern hierarchy of the context entity. Without a
            // context entity, only the stereotype check applies.
            if (contextEntityId != null)
            {
                var patternCondition = new CombinedCondition
                {
                    CombinationOperatorToPreviousCondition = Operator.AND
                };
                patternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    Negate = true
                });
                patternCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = contextEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                selectElementOrActivityFilterCondition.AddSubCondition(patternCondition);
            }
            selectElementOrActivityFilter.Condition = selectElementOrActivityFilterCondition;

            filters.Add(selectElementOrActivityFilter);
            return filters;
        }

        /// <summary>
        /// Matches project users that both carry an accepted stereotype hierarchical id and pass
        /// IsActiveProjectUser. The filter is limited to the ProjectUsers collection.
        /// </summary>
        private static IList<Filter> GetProjectUserFilters(string acceptedStereoTypeHierarchicalId)
        {
            var hasActiveProjectUserCondition = new CombinedCondition();
            hasActiveProjectUserCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                Param = acceptedStereoTypeHierarchicalId
            });
            hasActiveProjectUserCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsActiveProjectUser",
                CombinationOperatorToPreviousCondition = Operator.AND
            });
            var hasActiveProjectUserFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
                CollectionName = "ProjectUsers",
                Condition = hasActiveProjectUserCondition
            };
            return new[] { hasActiveProjectUserFilter };
        }

        private static ViewModel GetInputViewModel(EntityId contextEntityId, EntityId referenceId, UserPropertyReferenceContext context)
        {
            // PreLoadedEntityId is set before initialisation on both paths. Init ties the model to
            // the context entity, while InitNew starts it without one.
            ViewModel inputViewModel = new QueryBrowserInfoModel { PreLoadedEntityId = referenceId };
            if (contextEntityId == null)
            {
                inputViewModel.InitNew(null);
            }
            else
            {
                inputViewModel.Init(contextEntityId, null);
            }
            return inputViewModel;
        }

        /// <summary>
        /// Maps ProjectUser and ElementFromOrganization to their own browser operations. Any other
        /// context value, including ones added to the enumeration later, falls to the
        /// element-or-activity browser.
        /// </summary>
        private static string GetOperationId(UserPropertyReferenceContext context)
        {
            switch (context)
            {
                case UserPropertyReferenceContext.ProjectUser:
                    return queryProjectUserBrowserAndPreloadFirstInput;

                case UserPropertyReferenceContext.ElementFromOrganization:
                    return queryOrganizationBrowserForSelectElement;

                default:
                    return queryBrowserForSelectElementOrActivity;
            }
        }

        #endregion Private methods
    }
}
