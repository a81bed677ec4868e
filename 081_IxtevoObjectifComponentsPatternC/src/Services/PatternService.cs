/*
 * Lets a user pick a pattern for a context element and apply it, and refreshes cached stereotype
 * view models after pattern settings change. ApplyPattern opens the select dialog built by
 * QuerySelectDialog. If the user confirms a Pattern-typed selection, it builds a setting dialog
 * with QuerySettingDialog. It then either applies at once in a background task or shows that
 * setting dialog. After the apply, an edit command opens the created element. Every backend call
 * goes through ViewModelService.ExecuteOperation, keyed by the service and operation id constants.
 * The PatternSettingDialogModel carries the shared state: SetupSettingDialog fills it before the
 * apply, and the apply and follow-up steps read it afterwards. The stereotype refresh methods
 * gather view models into a dictionary keyed by stereotype id and refresh them all in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
    /// <summary>
    /// Service for operations around patterns.
    /// </summary>
    public class PatternService : IApplyPatternService
    {
        /// <summary>
        ///     Context strings for pattern service operations
        /// </summary>
        public const string ApplyPatternServiceId = "Ixtevo.Objectif.Components.PatternComponent.PatternServices.ApplyPatternService";

        /// <summary>
        /// Paired with ApplyPatternServiceId, this names the operation that
        /// InternalExecuteApplyPatternOperation runs to perform the apply itself.
        /// </summary>
        public const string ApplyPatternOperationId = "ApplyPattern";
        /// <summary>
        /// Each service id below is used with one or more operation ids. The dialog service id
        /// serves both the select and the setting dialog operations, while the other service id
        /// serves the two pattern listing queries.
        /// </summary>
        private const string PatternDialogServiceId = "Ixtevo.Objectif.Components.PatternComponent.PatternServices.PatternDialogService";
        private const string PatternServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.PatternService";
        private const string QuerySelectOrgPatternDialogOperationId = "QuerySelectOrgPatternDialog";
        private const string QuerySelectPatternDialogOperationId = "QuerySelectPatternDialog";
        private const string QueryPatternSettingDialogId = "QueryPatternSettingDialog";
        private const string GetAllRefinePatternsForContextOperationId = "GetAllRefinePatternsForContext";
        private const string GetAllPatternsForContextOperationId = "GetAllPatternsForContext";
        /// <summary>
        /// These two values are returned unchanged by the redirect getters. Together with
        /// GetRedirectedControllerActionParams they describe which controller action to redirect to
        /// and with what arguments.
        /// </summary>
        private const string RedirectionControllerName = "PatternSettingDialogController";
        private const string RedirectionControllerAction = "ShowDialogOrApplyWithPattern";    

        /// <inheritdoc />
        public bool CanApplyTo(ViewModel contextViewModel)
        {
            // Checks only the view model hierarchy. Unlike CanExecuteApplyPatternInContext, it
            // does not require the element to belong to the active project or organization.
            return CanExecuteApplyPattern(contextViewModel);
        }

        /// <inheritdoc />
        public bool CanApplyTo(EntityId contextEntityId)
        {
            // Requires two things: the entity's supertype is the element interface id, and the
            // entity grants Create access. A null contextEntityId makes the null-conditional
            // comparison false, so the method returns false without throwing.
            return contextEntityId?.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
                   && contextEntityId.HasAccessKind(AccessKind.Create, false);
        }

        /// <summary>
        /// Adds a workspace rule on top of the hierarchy rules. The element must belong to the
        /// active project or, failing that, to the active organization.
        /// </summary>
        internal static bool CanExecuteApplyPatternInContext(ViewModel contextViewModel)
        {
            // The structural checks run first, so the workspace lookups happen only for elements
            // that pass them.
            if (!CanExecuteApplyPattern(contextViewModel)) return false;

            //Check whether contextViewModel is in active project context
            if (IsActiveContextValid(WorkspaceService.GetActiveProject(), contextViewModel))
            {
                return true;
            }

            //Check whether contextViewModel is in active organizational context
            return IsActiveContextValid(WorkspaceService.GetActiveOrganization(), contextViewModel);
        }

        /// <summary>
        /// Returns false if the model has no entity id, is itself a PatternViewModel, or has a
        /// PatternViewModel anywhere among its ancestors. Otherwise it returns true.
        /// </summary>
        internal static bool CanExecuteApplyPattern(ViewModel contextViewModel)
        {
            //Return false: If
            //The context view model wasn't set
            if (contextViewModel?.EntityId == null)
                return false;

            //Is directly the pattern view model, but pattern cannot be extended by another pattern
            if (contextViewModel is PatternViewModel)
                return false;

            //Pattern can not be applied to an element somewhere in the hierarchy, which is already a pattern itself.
            var parentViewModel = contextViewModel.ParentViewModel;
            
            // The walk stops at the root, whose ParentViewModel is null. Example: for element →
            // package → PatternViewModel → root, the loop returns false on the second step.
            while (parentViewModel != null)
            {
                if (parentViewModel is PatternViewModel)
                    return false;

                parentViewModel = parentViewModel.ParentViewModel;
            }

            // Reached only when no ancestor up to the root is a pattern view model.
            return true;
        }      

        /// <summary>
        /// Either model lacking an entity id counts as not matching. This lets the caller fall
        /// through from the project check to the organization check.
        /// </summary>
        private static bool IsActiveContextValid(ViewModel activeContext, ViewModel contextViewModel)
        {
            if (activeContext?.EntityId == null || contextViewModel?.EntityId == null)
                return false;

            // The element's ContextId is compared as text with the active context's entity Id. The
            // element counts as inside that project or organization only when its ToString form
            // equals that Id exactly.
            return activeContext.EntityId.Id == contextViewModel.EntityId.ContextId.ToString();
        }

        /// <summary>
        /// Convenience overload with no success callback.
        /// </summary>
        internal static void ApplyPattern(ViewModel contextViewModel, object contextView, IList<ViewModel> resultViewModels)
        {
            ApplyPattern(contextViewModel, contextView, resultViewModels, null);
        }

        /// <summary>
        /// A two-stage flow. The select dialog runs first, and the setting stage starts only inside
        /// its close callback, after the user has confirmed a selection.
        /// </summary>
        internal static void ApplyPattern(ViewModel contextViewModel, object contextView, IList<ViewModel> resultViewModels, Action onSuccess)
        {
            var selectPatternDialog = QuerySelectDialog(contextViewModel, resultViewModels);
            var selectPatternDialogAsViewModel = selectPatternDialog as ViewModel;
            ViewModelService.ViewService.ShowDialog(selectPatternDialogAsViewModel, contextView, contextViewModel, selectResult =>
            {
                // The select dialog is removed from the factory before its result is checked, so
                // it is discarded on cancel and on OK alike. SelectedElement is still read
                // afterwards through the local reference.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(selectPatternDialogAsViewModel, true);
                if (selectResult != DialogResult.OK)
                {
                    return;
                }

                // Only a selected entity of the Pattern type goes on. If nothing is selected, or
                // another element type is, a localized error is added and the flow ends.
                if (selectPatternDialog.SelectedElement == null || selectPatternDialog.SelectedElement.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    var message = LocalizationService.BuildMessage("PatternComponent_Exceptions_OnlyPatternsAllowed");
                    ErrorProvider.Instance.AddError(new GeneralError(message, String.Empty));
                    return;
                }

                var patternSettingDialog = QuerySettingDialog(contextViewModel, resultViewModels, selectPatternDialog.SelectedElement, onSuccess);
                // If the setting dialog can configure itself for applying without user input, the
                // apply starts in the background and the setting dialog is never shown.
                var successWithoutDialog = InternalTryApplyPatternWithoutDialog(patternSettingDialog);

                if (successWithoutDialog)
                    return;

                // Otherwise the user fills in the settings. This second dialog is shown without a
                // result callback.
                ViewModelService.ViewService.ShowDialog(patternSettingDialog, contextView, contextViewModel);
            });
        }

        internal static void ApplyPattern(EntityId contextId, object contextView, IList<ViewModel> resultViewModels)
        {
            ApplyPattern(contextId, contextView, resultViewModels, null);
        }

        /// <summary>
        /// Builds a context view model from the bare id and then runs the same view-model-based
        /// flow.
        /// </summary>
        internal static void ApplyPattern(EntityId contextId, object contextView, IList<ViewModel> resultViewModels, Action onSuccess)
        {
            var contextViewModel = CreateContextViewModel(contextId);
            ApplyPattern(contextViewModel, contextView, resultViewModels, onSuccess);
        }

        /// <summary>
        /// Creates the context view model for the apply pattern command.
        /// </summary>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public static ApplyPatternContextViewModel CreateContextViewModel(EntityId contextId)
        {
            return ViewModelExtension.InitContextViewModel<ApplyPatternContextViewModel>(contextId);
        }

        private static IEnumerable<Filter> GetSelectFilters(ViewModel contextViewModel)
        {
            // A single filter over every collection of the element context type. It uses the
            // IsPatternInHierarchy predicate with the context element's Id as its parameter, and
            // it is passed to the select dialog operation.
            var patternDialogFilters = new[]
            {
                new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsPatternInHierarchy",
                        Param = contextViewModel.EntityId.Id
                    }
                }
            };
            return patternDialogFilters;
        }

        /// <summary>
        /// Opens a dialog to select a pattern. Pattern Dialog dynamically provides patterns, which fit to the current selection context.
        /// </summary>
        /// <returns></returns>
        public static ISelectPatternDialogModel QuerySelectDialog(ViewModel contextViewModel, IList<ViewModel> resultViewModels)
        {
            // Elements in an organization context use the organization-specific select operation.
            // All other ContextKind values use the general one.
            string operationId = contextViewModel.EntityId.ContextKind == ContextKind.Organization
                                     ? QuerySelectOrgPatternDialogOperationId
                                     : QuerySelectPatternDialogOperationId;

            // The operation receives an empty context list plus the filters above. The caller's
            // resultViewModels are passed through to it.
            var patternDialog = ViewModelService.ExecuteOperation(PatternDialogServiceId, operationId, contextViewModel,
                                                                  new List<ViewModel>(), GetSelectFilters(contextViewModel), resultViewModels) as ISelectPatternDialogModel;

            // Access kind and the cached stereotype hierarchy are copied onto the dialog before
            // UpdatePatterns runs, so that both are in place when it is called.
            patternDialog.ContextElementAccessKind = contextViewModel.EntityId.ElementAccessKind;
            patternDialog.ContextElementStereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(contextViewModel.EntityId.StereoTypeId);

            patternDialog.UpdatePatterns();

            return patternDialog;
        }

        /// <summary>
        /// Opens a dialog to set the basic parameters of a pattern instance (p.e. instance name).
        /// </summary>
        /// <returns></returns>
        public static PatternSettingDialogModel QuerySettingDialog(ViewModel executionContextViewModel, IList<ViewModel> resultViewModels, ViewModel patternViewModel, Action onSuccess = null)
        {
            // List order matters to the receiving operation as given: the selected pattern comes
            // first, the execution context second.
            var contextViewModels = new List<ViewModel> { patternViewModel, executionContextViewModel };
            
            // This is a direct cast, so a result of any other type throws InvalidCastException
            // rather than yielding null.
            var patternSettingDialog = (PatternSettingDialogModel)ViewModelService.ExecuteOperation(PatternDialogServiceId,
                QueryPatternSettingDialogId, executionContextViewModel, contextViewModels, resultViewModels);

            SetupSettingDialog(executionContextViewModel, patternSettingDialog, patternViewModel, onSuccess);

            return patternSettingDialog;
        }

        private static void SetupSettingDialog(ViewModel contextViewModel, PatternSettingDialogModel patternSettingDialog, ViewModel selectedElement, Action onSuccess)
        {
            // Stores the values that later steps read. InternalExecuteApplyPatternOperation uses
            // the context view model as the operation context and invokes OnSuccessAction. The
            // dialog is marked dirty from the start.
            patternSettingDialog.SelectPatternDialogSelectedElement = selectedElement;
            patternSettingDialog.SelectPatternDialogContextViewModel = contextViewModel;
            patternSettingDialog.IsDirty = true;
            patternSettingDialog.OnSuccessAction = onSuccess;
        }

        /// <summary>
        /// After apply pattern operation a dialog for the element, that was created, should open to edit the instance.
        /// </summary>
        /// <param name="patternSettingDialog"></param>
        public static void ExecuteCommandForElementToOpen(PatternSettingDialogModel patternSettingDialog)
        {
            // A null dialog, or a dialog with no ElementToEdit (for example, when the apply
            // returned another type), opens nothing.
            var elementToEdit = patternSettingDialog?.ElementToEdit;

            if (elementToEdit == null) return;

            // The element is removed from the factory before any command runs, even when it has no
            // EntityId and nothing is executed.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(elementToEdit, true);

            if (elementToEdit.EntityId == null) return;

            var editWithFormCommand = GetEditWithCustomFormCommand(elementToEdit);
            // A configured custom edit form takes precedence. Otherwise the default form or entity
            // command is used, and if neither exists nothing runs.
            var commandToExecute = editWithFormCommand ??  GetDefaultFormOrEntityCommandToExecute(elementToEdit);

            commandToExecute?.Execute(elementToEdit, null);
        }

        private static IViewModelCommand GetDefaultFormOrEntityCommandToExecute(ApplyPatternElementToEditViewModel elementToEdit)
        {
            // Diagram entities skip the form lookup and go straight to the default client command.
            if (elementToEdit.IsElementToEditDiagramEntity)
                return DefaultCommandAttributeExtension.GetDefaultCommand(elementToEdit, ClientKind.Client);

            var defaultFormCommand = elementToEdit.GetDefaultFormCommand();

            // For other entities, the default form command is preferred and the default client
            // command is the fallback.
            return defaultFormCommand ?? DefaultCommandAttributeExtension.GetDefaultCommand(elementToEdit, ClientKind.Client);
        }

        /// <summary>
        /// Check if the given context stereotype is in the element stereotype hierarchy.
        /// </summary>
        /// <param name="elementStereoTypeHierarchy"></param>
        /// <param name="formContextStereoType"></param>
        /// <returns></returns>
        public static bool IsFormValidForElement(string elementStereoTypeHierarchy, string formContextStereoType)
        {
            // A missing hierarchy or a missing form stereotype always counts as not valid.
            if (elementStereoTypeHierarchy == null || formContextStereoType == null)
            {
                return false;
            }
            // The hierarchy is a '|'-separated list, and the form stereotype must equal one whole
            // segment. Example: "Base|Derived" with "Derived" gives true, but with "Deriv" gives
            // false.
            var stereoTypes = elementStereoTypeHierarchy.Split('|');
            return stereoTypes.Contains(formContextStereoType);
        }        

        /// <summary>
        /// Returns a dynamic form command based on the element to edits form and client contexts settings.<br />
        /// Returns null, if the setting is invalid or not applicable in the current context.
        /// </summary>
        /// <param name="elementToEdit"></param>
        /// <returns></returns>
        public static DynamicViewModelCommand GetEditWithCustomFormCommand(ApplyPatternElementToEditViewModel elementToEdit)
        {
            // Each guard returns null as soon as one configuration requirement fails. Only a fully
            // configured edit form, valid for the element's stereotype hierarchy, reaches the
            // extension lookup.
            if (elementToEdit == null)
                return null;

            if (!elementToEdit.IsElementToEditConfigured())
                return null;

            if (!elementToEdit.IsFormToUseConfigured())
                return null;

            if (!elementToEdit.IsFormToUseConfiguredForEdit())
                return null;

            if (!IsFormValidForElement(elementToEdit.StereoTypeHierarchy, elementToEdit.FormToUseContextStereoTypeName))
                return null;

            // Takes the first registered extension that implements the edit-with-form interface
            // and accepts this element's context. If none accepts it, the result is null.
            var editingFormCommand = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions()
                .OfType<IGenericDynamicEditWithFormCommand>()
                .FirstOrDefault(e => e.IsValidContext(elementToEdit, elementToEdit.EntityId));

            // Any command that is not a DynamicViewModelCommand also yields null because of the as
            // cast.
            return editingFormCommand?.GetDefaultCommand(elementToEdit, elementToEdit.EntityId, elementToEdit.FormToUseId) as DynamicViewModelCommand;
        }

        #region Implementation of IApplyPatternService

        /// <inheritdoc />
        public ViewModel QueryPatternSettingDialog(EntityId devianceContextEntityId, EntityId patternId, ViewModel contextViewModel)
        {
            // Wraps both ids in freshly initialized simple element view models. The deviance
            // element becomes the execution context and the pattern becomes the selected pattern.
            // The caller's view model is the only result view model, and no success callback is
            // set.
            var simpleElementDeviance = GetSimpleElementViewModel(devianceContextEntityId);
            var simpleElementPattern = GetSimpleElementViewModel(patternId);
            var resultViewModels = new List<ViewModel> { contextViewModel };
            return QuerySettingDialog(simpleElementDeviance, resultViewModels, simpleElementPattern, null);
        }

        private static SimpleElementViewModel GetSimpleElementViewModel(EntityId contextEntityId)
        {
            var simpleElementViewModel = new SimpleElementViewModel();
            simpleElementViewModel.Init(contextEntityId, null);
            return simpleElementViewModel;
        }

        /// <inheritdoc />
        public SimpleElementsViewModel GetAllRefinePatternsForContext(ViewModel contextViewModel)
        {
            // Runs the refine-pattern listing operation. A result of another type is returned as
            // null.
            return ViewModelService.ExecuteOperation(PatternServiceId, GetAllRefinePatternsForContextOperationId, contextViewModel) as SimpleElementsViewModel;
        }

        /// <inheritdoc />
        public SimpleElementsViewModel GetAllPatternsForContext(ViewModel contextViewModel)
        {
            // Same as the refine query but runs the operation that lists all patterns for the
            // context.
            return ViewModelService.ExecuteOperation(PatternServiceId, GetAllPatternsForContextOperationId, contextViewModel) as SimpleElementsViewModel;
        }

        /// <summary>
        /// Does nothing unless the apply command is, or was before the edit, a top-level context
        /// menu command. Otherwise it picks which stereotype view models to refresh from the
        /// dialog's current and original values.
        /// </summary>
        public static void RefreshStereotypesWithPatternCommands(PatternDialogModel patternDialog)
        {
            if (patternDialog?.EntityId == null)
            {
                return;
            }

            /*
             * Only if the apply command is or was a top level command in the context menu, we need
             * to update this view model and its related view models.
             */
            if (!patternDialog.ApplyCommandIsTopLevelCommandInContextMenu &&
                !patternDialog.ApplyCommandIsTopLevelCommandInContextMenuOriginalValue)
            {
                return;
            }

            // If the top-level flag itself changed, a separate rule set chooses the stereotypes
            // and the usual refinement and extension comparisons are skipped.
            if (patternDialog.ApplyCommandIsTopLevelCommandInContextMenu != 
                patternDialog.ApplyCommandIsTopLevelCommandInContextMenuOriginalValue)
            {
                 RefreshStereotypesOnCommandSettingChange(patternDialog);
                 return;
            }

            // Keying by stereotype id means a stereotype reached by both the refinement and the
            // extension rules is refreshed only once.
            var stereoTypesToRefresh = new Dictionary<string, ViewModel>();
            AddRefinementStereoTypesToRefresh(patternDialog, stereoTypesToRefresh);
            AddExtensionStereoTypesToRefresh(patternDialog, stereoTypesToRefresh);

            RefreshStereoTypes(stereoTypesToRefresh);
        }

        private static void RefreshStereotypesOnCommandSettingChange(PatternDialogModel patternDialog)
        {
            var stereoTypesToRefresh = new Dictionary<string, ViewModel>();

            // Turned on: the current context stereotype is refreshed if the pattern is now a
            // refinement. Turned off: the original context stereotype is refreshed if the original
            // kind was a refinement.
            if (patternDialog.ApplyCommandIsTopLevelCommandInContextMenu)
            {
                if (patternDialog.PatternKind.IsRefinementPattern())
                    TryAddStereoTypeToRefresh(patternDialog.ContextStereoTypeId?.Id, stereoTypesToRefresh);
            }
            else if (patternDialog.PatternKindOriginalValue.IsRefinementPattern())
            {
                TryAddStereoTypeToRefresh(patternDialog.ContextStereotypeIdOriginalValue?.Id, stereoTypesToRefresh);
            }

            // Extension patterns always add the current context element's stereotype, whichever
            // way the flag changed.
            if (patternDialog.PatternKind.IsExtensionPattern())
                TryAddStereoTypeToRefresh(patternDialog.PatternContextElementEntityId?.StereoTypeId, stereoTypesToRefresh);

            RefreshStereoTypes(stereoTypesToRefresh);
        }

        /// <summary>
        /// When the initially selected pattern context element and the selected pattern context element are not the same, then try to refresh their stereotypes.
        /// </summary>
        /// <param name="dialogModel"></param>
        public static void RefreshStereotypesWithPatternCommands(SelectPatternContextElementDialogModel dialogModel)
        {
            // The dialog-model overload acts only while the command is top-level. Equal stereotype
            // ids, including both being null, mean nothing changed, so nothing is refreshed.
            if (!dialogModel.ApplyCommandIsTopLevelCommandInContextMenu)
                return;

            if (dialogModel.InitiallySelectedElementEntityId?.StereoTypeId == dialogModel.SelectedElementEntityId?.StereoTypeId)
                return;

            var stereoTypesToRefresh = new Dictionary<string, ViewModel>();
            // When the ids differ, both the old and the new stereotype are added. A null one is
            // skipped by TryAddStereoTypeToRefresh.
            TryAddStereoTypeToRefresh(dialogModel.InitiallySelectedElementEntityId?.StereoTypeId, stereoTypesToRefresh);
            TryAddStereoTypeToRefresh(dialogModel.SelectedElementEntityId?.StereoTypeId, stereoTypesToRefresh);
            RefreshStereoTypes(stereoTypesToRefresh);
        }

        private static void AddRefinementStereoTypesToRefresh(PatternDialogModel patternDialog, IDictionary<string, ViewModel> stereoTypesToRefresh)
        {
            // If the pattern's refinement status flipped, only the side that is a refinement gets
            // refreshed. That is the new context stereotype if it became one, or the original
            // stereotype if it stopped being one.
            var changed = patternDialog.PatternKind.HasPatternKindAsRefinementChanged(patternDialog.PatternKindOriginalValue);
            var isRefinementPattern = patternDialog.PatternKind.IsRefinementPattern();

            if (changed)
            {
                if (isRefinementPattern)
                {
                    TryAddStereoTypeToRefresh(patternDialog.ContextStereoTypeId, stereoTypesToRefresh);
                }
                else
                {
                    TryAddStereoTypeToRefresh(patternDialog.ContextStereotypeIdOriginalValue, stereoTypesToRefresh);
                }
                return;
            }

            // Refinement status is unchanged, and the pattern is not a refinement, so no context
            // stereotype is affected.
            if (!isRefinementPattern)
            {
                return;
            }

            // The pattern is still a refinement but its context stereotype did not change, so
            // nothing needs refreshing.
            if (patternDialog.ContextStereoTypeId?.Id == patternDialog.ContextStereotypeIdOriginalValue?.Id)
            {
                return;
            }

            /* Either:
             * 1) context stereotype has changed and was refinementPattern before and after change
             * 2) context stereotype was pattern original before and new pattern after the change
             *
             * Either case the old value and the new value stereotype should be refreshed if it is required.
             */
            TryAddStereoTypeToRefresh(patternDialog.ContextStereotypeIdOriginalValue, stereoTypesToRefresh);
            // Both the old and the new context stereotype are refreshed.
            TryAddStereoTypeToRefresh(patternDialog.ContextStereoTypeId, stereoTypesToRefresh);
        }

        private static void AddExtensionStereoTypesToRefresh(PatternDialogModel patternDialog, IDictionary<string, ViewModel> stereoTypesToRefresh)
        {
            // Only a change in extension status matters here. Only the current context element's
            // stereotype is added, never an original value.
            if (!patternDialog.PatternKind.HasPatternKindAsExtensionChanged(patternDialog.PatternKindOriginalValue))
            {
                return;
            }

            TryAddStereoTypeToRefresh(patternDialog.PatternContextElementEntityId?.StereoTypeId, stereoTypesToRefresh);
        }

        private static void TryAddStereoTypeToRefresh(EntityId stereoTypeEntityId, IDictionary<string, ViewModel> stereoTypesToRefresh)
        {
            // Unwraps the id so a null EntityId is treated the same as a null string id.
            TryAddStereoTypeToRefresh(stereoTypeEntityId?.Id, stereoTypesToRefresh);
        }

        private static void TryAddStereoTypeToRefresh(string stereoTypeId, IDictionary<string, ViewModel> stereoTypesToRefresh)
        {
            // Null ids are skipped. An id already collected returns without a second cache lookup,
            // and an id missing from the workspace cache is skipped silently.
            if (stereoTypeId == null)
            {
                return;
            }

            if (stereoTypesToRefresh.TryGetValue(stereoTypeId, out _))
            {
                return;
            }

            var stereotypeViewModel = ApplicationService.WorkspaceMenu.GetStereotypeByIdFromCache(stereoTypeId);

            if (stereotypeViewModel == null)
            {
                return;
            }

            stereoTypesToRefresh[stereoTypeId] = stereotypeViewModel;
        }

        private static void RefreshStereoTypes(IDictionary<string, ViewModel> stereoTypesToRefresh)
        {
            // An empty or missing collection makes no refresh call at all.
            if (stereoTypesToRefresh?.Values == null || stereoTypesToRefresh.Values.Count == 0)
            {
                return;
            }

            // A single call refreshes every collected stereotype view model together with its
            // loaded children.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(stereoTypesToRefresh.Values);
        }

        /// <inheritdoc />
        public string GetRedirectControllerName()
        {
            return RedirectionControllerName;
        }

        /// <inheritdoc />
        public string GetRedirectControllerActionName()
        {
            return RedirectionControllerAction;
        }

        /// <inheritdoc />
        public IDictionary<string, object> GetRedirectedControllerActionParams(EntityId devianceEntityId, EntityId patternEntityId, long? commandContextViewModelInstanceId)
        {
            // A null entity id gives null values under its keys rather than leaving the keys out,
            // so the dictionary always has the same six keys.
            return new Dictionary<string, object>
            {
                { "devianceEntityTypeId", devianceEntityId?.EntityTypeId },
                { "devianceEntityId", devianceEntityId?.Id },
                { "devianceEntityVersion", devianceEntityId?.Version },
                { "patternEntityId", patternEntityId?.Id },
                { "patternEntityVersion", patternEntityId?.Version },
                { "commandContextInstanceId", commandContextViewModelInstanceId }
            };
        }

        /// <inheritdoc />
        public void ExecuteApplyPatternOperation(ViewModel contextViewModel)
        {
            // Any other type, including null, throws ArgumentException before anything is applied.
            var applyPatternDialog = contextViewModel as PatternSettingDialogModel;
            if (!(contextViewModel is PatternSettingDialogModel))
            {
                throw new ArgumentException($"Instance of {nameof(PatternSettingDialogModel)} is expected.", nameof(contextViewModel));
            }
            InternalExecuteApplyPatternOperation(applyPatternDialog);
        }

        /// <inheritdoc />
        public void ProcessApplyPatternOperationErrors(Task applyPatternTask)
        {
            // Only a faulted task reports anything, and each of its inner exceptions is added
            // separately.
            InternalsProcessApplyPatternOperationErrors(applyPatternTask);
        }

        /// <inheritdoc />
        public void ExecuteCommandAfterApplyPatternOperation(ViewModel contextViewModel)
        {
            ExecuteCommandAfterApplyPatternOperation(contextViewModel, null);
        }

        /// <inheritdoc />
        public void ExecuteCommandAfterApplyPatternOperation(ViewModel contextViewModel, Task applyPatternTask)
        {
            // A faulted task suppresses opening the created element. A null task is treated as
            // success.
            var applyPatternDialog = contextViewModel as PatternSettingDialogModel;
            if (applyPatternDialog == null)
            {
                throw new ArgumentException($"Instance of {nameof(PatternSettingDialogModel)} is expected.", nameof(contextViewModel));
            }

            if (applyPatternTask != null && applyPatternTask.IsFaulted)
            {
                return;
            }

            ExecuteCommandForElementToOpen(applyPatternDialog);
        }

        /// <inheritdoc />
        public bool TryConfigureForApplyWithoutDialog(ViewModel contextViewModel)
        {
            // Unlike ExecuteApplyPatternOperation, a view model of the wrong type returns false
            // here instead of throwing.
            var applyPatternDialog = contextViewModel as PatternSettingDialogModel;
            if (applyPatternDialog == null)
            {
                return false;
            }

            return applyPatternDialog.TryConfigureForApplyWithoutDialog();
        }

        /// <inheritdoc />
        public bool TryApplyPatternWithoutDialog(ViewModel contextViewModel)
        {
            return InternalTryApplyPatternWithoutDialog(contextViewModel);
        }

        private static bool InternalTryApplyPatternWithoutDialog(ViewModel contextViewModel)
        {
            // Returns false, without starting anything, when the model is not a setting dialog or
            // cannot be configured for a dialog-free apply.
            var applyPatternDialog = contextViewModel as PatternSettingDialogModel;
            if (applyPatternDialog == null)
            {
                return false;
            }

            if (!applyPatternDialog.TryConfigureForApplyWithoutDialog())
            {
                return false;
            }

            // The wait cursor is set before the task starts. The continuation resets it whether or
            // not the apply failed.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PatternSettingDialogModel));

            // The apply runs in a separate task. This method returns true at once, before the
            // apply has finished.
            var applyPatternTask = Task.Factory.StartNew(() =>
            {
                InternalExecuteApplyPatternOperation(applyPatternDialog);
            });
            
            // TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException
            // when the calling thread has no synchronization context. The continuation runs back
            // on that context, reporting errors first and then opening the editor only if the task
            // did not fault.
            applyPatternTask.ContinueWith(c =>
            {
                ViewModelService.CursorService.ResetOverrideCursor();

                // process error
                InternalsProcessApplyPatternOperationErrors(applyPatternTask);

                // execute command for the element to open
                InternalExecuteCommandAfterApplyPatternOperation(applyPatternDialog, applyPatternTask);
            }, TaskScheduler.FromCurrentSynchronizationContext());

            return true;
        }

        /// <summary>
        /// Mirrors the public ExecuteCommandAfterApplyPatternOperation without its type check. The
        /// continuation already holds a typed dialog.
        /// </summary>
        private static void InternalExecuteCommandAfterApplyPatternOperation(PatternSettingDialogModel applyPatternDialog, Task applyPatternTask)
        {
            if (applyPatternTask != null && applyPatternTask.IsFaulted)
            {
                return;
            }
            ExecuteCommandForElementToOpen(applyPatternDialog);
        }

        private static void InternalExecuteApplyPatternOperation(PatternSettingDialogModel applyPatternDialog)
        {
            // The stored select context is the operation context, and the dialog is the only
            // context view model. A result of any other type leaves ElementToEdit null, so no
            // editor opens later.
            var result = ViewModelService.ExecuteOperation(ApplyPatternServiceId, ApplyPatternOperationId, applyPatternDialog.SelectPatternDialogContextViewModel, new List<ViewModel> { applyPatternDialog });
            applyPatternDialog.ElementToEdit = result as ApplyPatternElementToEditViewModel;

            // execute behavior
            if (applyPatternDialog.OnSuccessAction != null)
            {
                applyPatternDialog.OnSuccessAction();
                applyPatternDialog.OnSuccessAction = null;
            }
        }

        private static void InternalsProcessApplyPatternOperationErrors(Task applyPatternTask)
        {
            // Only faulted tasks carry an AggregateException. Each inner exception is passed to
            // the error provider individually.
            if (!applyPatternTask.IsFaulted)
            {
                return;
            }

            if (applyPatternTask.Exception == null)
            {
                return;
            }

            foreach (var e in applyPatternTask.Exception.InnerExceptions)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }

        #endregion
    }
}
