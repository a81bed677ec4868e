/*
 * Lets a user add relationship entries to a form control's reference list by picking elements,
 * activities or project users in a selection dialog. Execute asks QueryDialog for a dialog model,
 * shows it, hands a confirmed selection to ProcessSelection, and then releases the dialog from the
 * view model factory. QueryDialog derives an ExecutionContext from the control's relationship
 * property and the form's context kind. That context decides the browser operation, the preload
 * input and the filters, which are built from the ids of entries already present. ProcessSelection
 * turns each new pick into a source or target item, saves the last-selection setting and then
 * loads the additional relationship properties for the new items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Available only with the Create access right; CanExecute further requires the relationship
    /// property to be writable.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    [CommandPosition(500)]
    public class FormControlReferencesViewAddRelationshipCommand : ViewModelCommand<FormControlReferencesViewModel>
    {
        /// <summary>
        /// Predicate type for the package filter in the single-stereotype case; its parameter has
        /// the form stereotype id, "?", then the "|"-joined existing ids.
        /// </summary>
        private const string ElementChildrenOfStereotypeHierarchyContainsAllIdsInPredicate = "ElementChildrenOfStereotypeHierarchyContainsAllIdsIn";
        /// <summary>
        /// Service and operation ids passed to ViewModelService.ExecuteOperation: BrowserService
        /// supplies the fallback selection dialog, and FormDialogService supplies entity infos and
        /// relationship properties for the new items.
        /// </summary>
        private const string modelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string DialogModelServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
        private const string QueryRelationshipModelOperationId = "QueryRelationshipProperties";
        private const string QueryEntityInfosOperationId = "QueryEntityInfos";

        /// <summary>
        /// Kind of browser to show. Unknown only results when the control has no query relationship
        /// property, and then no dialog is opened.
        /// </summary>
        private enum ExecutionContext
        {
            Unknown,
            ProjectUser,
            ElementOrActivity,
            ElementFromOrganization
        }

        /// <summary>
        /// When QueryDialog returns null, nothing is shown and there is nothing to dispose.
        /// Otherwise the finally block frees the dialog whether the user confirms, cancels or
        /// ProcessSelection throws.
        /// </summary>
        public override void Execute(FormControlReferencesViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                // The selection is processed only when ShowDialog returns true; a false result
                // goes straight to the finally block.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        /// <summary>
        /// Selected elements arrive typed as ViewModel, so the CurrentElementStateView property is
        /// looked up by name through reflection. When it is missing or not a
        /// CurrentElementStateViewModel, CurrentStateId on the new item is left as it was. Only
        /// called in the ElementOrActivity context.
        /// </summary>
        private void SetCurrentStateProperties(ViewModel selectedElement, QueryRelationshipTargetViewModel newItem)
        {
            PropertyInfo currentElementPropertyInfo = selectedElement.GetType().GetProperty("CurrentElementStateView");
            if (currentElementPropertyInfo != null)
            {
                var currentElementStateViewModel = currentElementPropertyInfo.GetValue(selectedElement, null) as CurrentElementStateViewModel;
                if (currentElementStateViewModel != null)
                {
                    newItem.CurrentStateId = currentElementStateViewModel.CurrentStateId;
                }
            }
        }

        /// <summary>
        /// Returns a set-up dialog model, or null when the control has no relationship property (an
        /// error message is logged) or the context is Unknown (silently). SelectFromQueryHelper is
        /// tried first, and the BrowserService operation for the context is the fallback. If
        /// SetupDialog throws, the dialog is removed from the factory before the exception is
        /// rethrown.
        /// </summary>
        public ViewModel QueryDialog(FormControlReferencesViewModel contextViewModel)
        {
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty))
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("FormDialog_Exception_RelationshipPropertyNotSet"));
                return null;
            }

            var executionContext = GetExecutionContext(contextViewModel);
            string modelOperation;
            switch (executionContext)
            {
                case ExecutionContext.ProjectUser:
                    modelOperation = "QueryBrowserForSelectProjectUsers";
                    break;
                case ExecutionContext.ElementOrActivity:
                    modelOperation = "QueryBrowserForSelectElementsAndActivities";
                    break;
                case ExecutionContext.ElementFromOrganization:
                    modelOperation = "QueryOrganizationBrowserForSelectElements";
                    break;
                // The property check above has already succeeded, so this branch only guards
                // against an Unknown context and returns without a message.
                default:
                    return null;
            }

            // Target ids of entries not marked removed, read from Targets or Sources depending on
            // which side the context is on.
            EntityId[] GetExistingEntries()
            {
                return GetCollection(relationshipProperty)
                    .Where(relationship => !relationship.IsRemoved)
                    .Select(relationship => relationship.TargetEntityId)
                    .ToArray();
            }

            EntityId[] existingEntryIds = null;
            if (relationshipProperty != null)
            {
                existingEntryIds = GetExistingEntries();
            }

            // Computed before the helper call; these inputs and filters are only consumed by the
            // fallback operation below.
            var inputViewModels = GetInputViewModels(contextViewModel);
            var filters = GetFilters(contextViewModel, executionContext);

            // Passes true and the existing ids to the helper. If the helper yields null, the
            // BrowserService operation runs on the top-most view model with the inputs, the
            // filters and an empty list.
            var dialogModel = SelectFromQueryHelper.QueryDialog(relationshipProperty, contextViewModel, true, existingEntryIds)
                              ?? ViewModelService.ExecuteOperation(modelServiceId, modelOperation, contextViewModel.TopMostViewModel, inputViewModels, filters, new List<ViewModel>(), false, null);
            try
            {
                SetupDialog(contextViewModel, dialogModel, executionContext);
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Gives preload input only in the ElementOrActivity context and only when a setting key
        /// can be built. The key is the same one SaveSettings writes under, so saving and
        /// preloading share one identity per form, property and side.
        /// </summary>
        private IEnumerable<ViewModel> GetInputViewModels(FormControlReferencesViewModel contextViewModel)
        {
            if (GetExecutionContext(contextViewModel) != ExecutionContext.ElementOrActivity)
            {
                return Enumerable.Empty<ViewModel>();
            }
            var preloadSettingKey = CreateSettingKey(contextViewModel);
            if (string.IsNullOrEmpty(preloadSettingKey))
            {
                return Enumerable.Empty<ViewModel>();
            }
            var queryBrowserModel = new QueryBrowserInfoModel();
            // InitNew runs before the preload fields are assigned on the fresh model.
            queryBrowserModel.InitNew(null);
            queryBrowserModel.EntityToPreloadSettingKey = preloadSettingKey;
            queryBrowserModel.LoadPreloadedEntityChildren = true;
           
            return new[] { queryBrowserModel };
        }

        /// <summary>
        /// Builds the per-form, per-property setting key. Example: form id "F1", property key "R",
        /// context on the source side gives
        /// "FormControlReferencesViewAddRelationshipSetting_F1_R_Source". Returns null when the
        /// top-most view model is not a FormDialogModel or any lookup throws, and callers treat
        /// null as "no setting".
        /// </summary>
        private string CreateSettingKey(FormControlReferencesViewModel contextViewModel)
        {
            try
            {
                var formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
                if (formDialogModel is null)
                {
                    return null;
                }
                var formIdString = formDialogModel.FormEntityId.Id;
                // Read directly from the "Property" entry; a missing entry or null value throws
                // and ends in the catch below.
                var relationshipPropertyViewModel = contextViewModel.Properties["Property"].RelationshipProperty;
                var relationshipPropertyKey = relationshipPropertyViewModel.Key;
                var isSource = relationshipPropertyViewModel.ContextIsSource;
                var settingKey = string.Join("_",
                                             "FormControlReferencesViewAddRelationshipSetting",
                                             formIdString,
                                             relationshipPropertyKey,
                                             isSource ? "Source" : "Target");
                return settingKey;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// ProcessSelection passes the first selected element. Nothing is saved when that element
        /// has no parent view model or no key can be built.
        /// </summary>
        private void SaveSettings(FormControlReferencesViewModel contextViewModel, ViewModel selectedViewModel)
        {
            var settingKey = CreateSettingKey(contextViewModel);
            if (selectedViewModel?.ParentViewModel != null && !string.IsNullOrEmpty(settingKey))
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, settingKey);
            }
        }

        /// <summary>
        /// Yields an empty list when the property is missing or the context is Unknown. Element and
        /// organization contexts share the same filter construction.
        /// </summary>
        private IEnumerable<Filter> GetFilters(FormControlReferencesViewModel contextViewModel, ExecutionContext executionContext)
        {
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty))
            {
                return new List<Filter>();
            }
            switch (executionContext)
            {
                case ExecutionContext.ProjectUser:
                    return GetProjectUserFilters(relationshipProperty);
                case ExecutionContext.ElementOrActivity:
                case ExecutionContext.ElementFromOrganization:
                    return GetElementOrActivityFilters(contextViewModel, relationshipProperty);
            }
            return new List<Filter>();
        }
        
        /// <summary>
        /// Branches on the number of accepted stereotype hierarchical ids. Zero uses the
        /// single-stereotype filters with an empty id, which adds no stereotype condition. One uses
        /// that id. More than one uses the multiple-stereotype filters, which also honour
        /// AllowsMultipleRelationshipsToTarget. formDialogModel may be null here; only
        /// AddPatternCondition reads it, and it tolerates null.
        /// </summary>
        private static IEnumerable<Filter> GetElementOrActivityFilters(FormControlReferencesViewModel contextViewModel, QueryRelationshipPropertyViewModel relationshipProperty)
        {
            var formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
            var acceptedStereoTypeHierarchicalIds = relationshipProperty.GetAcceptedStereoTypeHierarchicalIds();
            var joinedExistingEntityIds = GetJoinedExistingEntityIds(relationshipProperty);
            switch (acceptedStereoTypeHierarchicalIds.Count)
            {
                case 0:
                    return GetSingleElementOrRelationshipFilters(formDialogModel, string.Empty, joinedExistingEntityIds);
                case 1:
                    return GetSingleElementOrRelationshipFilters(formDialogModel, acceptedStereoTypeHierarchicalIds[0], joinedExistingEntityIds);
                default:
                    return GetMultipleElementOrRelationshipFilters(formDialogModel, acceptedStereoTypeHierarchicalIds, joinedExistingEntityIds, relationshipProperty.AllowsMultipleRelationshipsToTarget);
            }
        }

        /// <summary>
        /// Helper dialogs of either query type get stereotype validation and nothing more. Browser
        /// dialogs get validation for their context and, when a preloaded entity id is set, are
        /// expanded to that entity's children. The ProjectUser context gets no setup.
        /// </summary>
        private void SetupDialog(FormControlReferencesViewModel contextViewModel, ViewModel dialogModel, ExecutionContext executionContext)
        {
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty))
            {
                return;
            }

            if (dialogModel is SelectFromQueryDialogModel selectFromQueryDialogModel)
            {
                relationshipProperty.InitBrowserStereoTypeValidation(selectFromQueryDialogModel);
                return;
            }

            if (dialogModel is SelectFromHierarchicalQueryDialogModel querySelectParentDialogModel)
            {
                relationshipProperty.InitBrowserStereoTypeValidation(querySelectParentDialogModel);
                return;
            }

            switch (executionContext)
            {
                case ExecutionContext.ElementOrActivity:
                    if (dialogModel is SelectElementsAndActivitiesDialogModel elementsAndActivitiesDialogModel)
                    {
                        relationshipProperty.InitBrowserStereoTypeValidation(elementsAndActivitiesDialogModel);
                        if (elementsAndActivitiesDialogModel.PreloadedEntityId != null)
                        {
                            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, elementsAndActivitiesDialogModel.PreloadedEntityId);
                        }
                    }
                    break;
                case ExecutionContext.ElementFromOrganization:
                    if (dialogModel is SelectOrganizationElementsDialogModel selectOrganizationElementsDialogModel)
                    {
                        relationshipProperty.InitBrowserStereoTypeValidation(selectOrganizationElementsDialogModel);
                        if (selectOrganizationElementsDialogModel.PreloadedEntityId != null)
                        {
                            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, selectOrganizationElementsDialogModel.PreloadedEntityId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns null on every path; its effect is the change to the relationship property and
        /// the control. Both the property and a FormDialogModel at the top are required before
        /// anything is added.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(FormControlReferencesViewModel contextViewModel, ViewModel dialogModel)
        {
            var executionContext = GetExecutionContext(contextViewModel);

            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty))
            {
                return null;
            }

            if (!(contextViewModel.TopMostViewModel is FormDialogModel formDialogModel))
            {
                return null;
            }

            // An empty selection, including one from an unrecognised dialog type, ends processing
            // without raising property changes or saving settings.
            var selectedElements = GetSelectedElements(dialogModel)?.ToList();
            if (selectedElements == null || selectedElements.Count == 0)
            {
                return null;
            }

            var newTargets = new List<QueryRelationshipTargetViewModel>();

            EntityContextCollectionViewModel entityInfos = null;
            // Helper dialogs get names and stereotype names for all picks in one FormDialogService
            // call. Other dialogs read them from the selected view models further down.
            if (dialogModel is SelectFromQueryDialogModel || dialogModel is SelectFromHierarchicalQueryDialogModel)
            {
                entityInfos = ViewModelService.ExecuteOperation(DialogModelServiceId, QueryEntityInfosOperationId, contextViewModel, selectedElements, new ViewModel[0], false, null) as EntityContextCollectionViewModel;
            }
            var contextCollection = GetCollection(relationshipProperty);
            bool allowsMultipleRelationshipsToTarget = relationshipProperty.AllowsMultipleRelationshipsToTarget;
            foreach (var selectedElement in selectedElements)
            {
                // CollectionContainsElement may revive a removed entry as a side effect, and that
                // also counts as handled, so no new item is created for it.
                if (CollectionContainsElement(contextCollection, selectedElement, allowsMultipleRelationshipsToTarget))
                {
                    continue;
                }

                // The new item goes into the same side that GetCollection reads: Targets when the
                // context is the source, Sources otherwise.
                var newItem = relationshipProperty.ContextIsSource
                                  ? relationshipProperty.CreateItemInTargets(true)
                                  : relationshipProperty.CreateItemInSources(true);

                newItem.TargetEntityId = selectedElement.EntityId;
                newItem.TypeName = selectedElement.GetType().FullName;

                if (entityInfos != null)
                {
                    // Matched ignoring entity version. Without a match, Name and StereoTypeName
                    // stay unset on the new item.
                    var entityInfo = entityInfos.EntityContexts.FirstOrDefault(context => context.EntityId.EqualsIgnoreVersion(selectedElement.EntityId));
                    if (entityInfo != null)
                    {
                        newItem.Name = entityInfo.Name;
                        newItem.StereoTypeName = entityInfo.StereoTypeName;
                    }
                }
                else
                {
                    newItem.Name = selectedElement.SafeGetNamePropertyValue();
                    newItem.StereoTypeName = selectedElement.SafeGetStereoTypeNamePropertyValue();
                }

                newItem.StereoTypeHierarchy = selectedElement.SafeGetStereoTypeHierarchyPropertyValue();
                if (executionContext == ExecutionContext.ElementOrActivity)
                {
                    SetCurrentStateProperties(selectedElement, newItem);
                }
                // SelectedRelationship is reassigned on each pass, so the last newly added item
                // ends up selected.
                newItem.IsCreated = true;
                contextViewModel.SelectedRelationship = newItem;
                newTargets.Add(newItem);
            }

            // Raised after the loop even when every pick was a duplicate, so a revived entry still
            // refreshes the bindings; settings are saved in that case too.
            contextViewModel.FireBindablePropertiesChanged();
            SaveSettings(contextViewModel, selectedElements.FirstOrDefault());

            if (!newTargets.Any())
            {
                return null;
            }

            // Reuses this control's Selection reference on the form when one exists; otherwise a
            // freshly initialised FormReferenceViewModel serves as the operation context.
            var existingReference = formDialogModel.ChildFormReferences
                .FirstOrDefault(reference => reference.ControlName == contextViewModel.Name && reference.ReferenceKind == FormReferenceKind.Selection);
            if (existingReference == null)
            {
                existingReference = new FormReferenceViewModel();
                existingReference.InitNew(null);
            }
            
            // The form's context entity is wrapped in an ElementViewModel and passed with the
            // relationship property as input to QueryRelationshipProperties.
            var formElement = new ElementViewModel();
            formElement.Init(formDialogModel.ContextEntityId, null);
            var properties = ViewModelService.ExecuteOperation(DialogModelServiceId, QueryRelationshipModelOperationId, existingReference, new ViewModel[] { relationshipProperty, formElement }, new ViewModel[0], false, null) as QueryRelationshipPropertiesViewModel;
            if (properties != null)
            {
                // Each new item takes properties, enum properties and relationships from the
                // result whose ContextElementId matches its target id, ignoring version; items
                // without a match get none.
                foreach (var createdItem in newTargets)
                {
                    var createdFormReferenceRelationship = properties.QueryProperties
                        .FirstOrDefault(props => props.ContextElementId.EqualsIgnoreVersion(createdItem.TargetEntityId));
                    if (createdFormReferenceRelationship != null)
                    {
                        createdItem.SetAdditionalProperties(createdFormReferenceRelationship.Properties);
                        createdItem.SetAdditionalEnumProperties(createdFormReferenceRelationship.EnumProperties);
                        createdItem.SetAdditionalRelationships(createdFormReferenceRelationship.Relationships);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks for an existing entry with the same entity id, ignoring version, and may change
        /// it. Example: a matching entry marked removed is un-removed and true is returned, so it
        /// is reused instead of duplicated. A matching active entry returns true only when multiple
        /// relationships to one target are disallowed; otherwise scanning goes on, and if nothing
        /// else matches the result is false and a second entry is created.
        /// </summary>
        private static bool CollectionContainsElement(ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> contextCollection, ViewModel viewModelToCheck, bool allowsMultipleRelationshipsToTarget)
        {
            foreach (var relationshipTarget in contextCollection)
            {
                if (relationshipTarget.TargetEntityId.EqualsIgnoreVersion(viewModelToCheck.EntityId))
                {
                    if (relationshipTarget.IsRemoved)
                    {
                        relationshipTarget.IsRemoved = false;
                        return true;
                    }
                    else if(!allowsMultipleRelationshipsToTarget)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The side opposite the context: targets when the context is the source, sources
        /// otherwise.
        /// </summary>
        private static ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> GetCollection(QueryRelationshipPropertyViewModel relationshipProperty)
        {
            return relationshipProperty.ContextIsSource ? relationshipProperty.Targets : relationshipProperty.Sources;
        }

        /// <summary>
        /// Removes the dialog instance from the view model factory, passing true to the factory
        /// call.
        /// </summary>
        private void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Joins the raw Id strings of non-removed entries with a non-null target id using "|".
        /// Example: ids "a" and "b" give "a|b", and no entries give an empty string.
        /// </summary>
        private static string GetJoinedExistingEntityIds(QueryRelationshipPropertyViewModel relationshipProperty)
        {
            var existingEntityIds = GetCollection(relationshipProperty)
                .Where(target => !target.IsRemoved && target.TargetEntityId != null)
                .Select(target => target.TargetEntityId.Id)
                .ToList();
            var joinEntityIds = string.Join("|", existingEntityIds);
            return joinEntityIds;
        }

        /// <summary>
        /// The three concrete dialog types are matched before the IBrowserWithSelectionValidation
        /// interface, whose selection comes from GetValidSelectedViewModels. Any other type yields
        /// an empty list.
        /// </summary>
        private static IEnumerable<ViewModel> GetSelectedElements(ViewModel dialogModel)
        {
            return dialogModel switch
            {
                SelectElementsAndActivitiesDialogModel model => model.SelectedElements,
                SelectProjectUsersDialogModel model => model.SelectedElements,
                SelectOrganizationElementsDialogModel model => model.SelectedElements,
                IBrowserWithSelectionValidation browserModel => browserModel.GetValidSelectedViewModels(),
                _ => new List<ViewModel>()
            };
        }

        /// <summary>
        /// A FormDialogModel whose ContextEntityId has ContextKind Organization takes precedence
        /// over the project-user check. The property pattern simply fails when the top-most model
        /// is another type or ContextEntityId is null, so the code falls through to ProjectUser or
        /// ElementOrActivity.
        /// </summary>
        private static ExecutionContext GetExecutionContext(FormControlReferencesViewModel contextViewModel)
        {
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty))
            {
                return ExecutionContext.Unknown;
            }

            if (contextViewModel.TopMostViewModel is FormDialogModel { ContextEntityId.ContextKind: ContextKind.Organization })
            {
                return ExecutionContext.ElementFromOrganization;
            }
            return relationshipProperty.HasProjectUserEntityAsContext()
                ? ExecutionContext.ProjectUser
                : ExecutionContext.ElementOrActivity;
        }

        /// <summary>
        /// Enabled only when the control exposes a query relationship property that is not
        /// read-only.
        /// </summary>
        public override bool CanExecute(FormControlReferencesViewModel contextViewModel)
        {
            return contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relationshipProperty) 
                   && !relationshipProperty.IsReadOnly;
        }
        
        /// <summary>
        /// Example: stereotype "S" and existing ids "a|b" give the package predicate parameter
        /// "S?a|b". An empty stereotype gives "?a|b". The element filter on collection "*" always
        /// starts with the negated ElementHasIdIn condition over the same ids. It adds the
        /// stereotype condition with AND only for a non-empty id, and adds the pattern condition
        /// only when the form has a context id.
        /// </summary>
        private static IEnumerable<Filter> GetSingleElementOrRelationshipFilters(FormDialogModel formDialogModel, string acceptedStereoTypeHierarchicalId,  string joinedExistingEntityIds)
        {
            var pattern = acceptedStereoTypeHierarchicalId + "?" + joinedExistingEntityIds;
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition { PredicateType = ElementChildrenOfStereotypeHierarchyContainsAllIdsInPredicate, Param = pattern, Negate = true }
            };

            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(InitElementHasIdIn(joinedExistingEntityIds));
            if (!string.IsNullOrEmpty(acceptedStereoTypeHierarchicalId))
            {
                combinedCondition.AddSubCondition(InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(acceptedStereoTypeHierarchicalId, Operator.AND));
            }
            AddPatternCondition(combinedCondition, formDialogModel);

            var contextFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };

            return new[] { packageFilter, contextFilter };
        }

        /// <summary>
        /// When multiple relationships to one target are disallowed, a target filter and a negated
        /// ElementHasIdIn condition are added for the existing ids. When they are allowed, neither
        /// is added, and already linked elements remain in the browser. The stereotype and pattern
        /// conditions are added in both cases.
        /// </summary>
        private static IEnumerable<Filter> GetMultipleElementOrRelationshipFilters(FormDialogModel formDialogModel, IList<string> acceptedStereoTypeHierarchicalIds, string joinedExistingEntityIds, bool allowsMultipleRelationshipsToTarget)
        {
            IList<Filter> filters = new List<Filter>();

            if (!allowsMultipleRelationshipsToTarget)
            {
                var targets = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = InitFormRelationshipTargetStereotypeHierarchiesContainsAllIdsIn(acceptedStereoTypeHierarchicalIds, joinedExistingEntityIds)
                };

                filters.Add(targets);
            }
            
            var combinedCondition = new CombinedCondition();
            if (!allowsMultipleRelationshipsToTarget)
            {
                combinedCondition.AddSubCondition(InitElementHasIdIn(joinedExistingEntityIds));
            }
            AddAnyElementInHierarchyHasStereotypeHierarchicalIdInConditions(combinedCondition, acceptedStereoTypeHierarchicalIds);
            AddPatternCondition(combinedCondition, formDialogModel);

            var srcTrgtContextQueryNewElement = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition,
            };
            filters.Add(srcTrgtContextQueryNewElement);

            return filters;
        }

        /// <summary>
        /// Skipped when the form dialog, its context entity id or that id's string is null or
        /// empty; otherwise the condition is built from the context id string.
        /// </summary>
        private static void AddPatternCondition(CombinedCondition combinedCondition, FormDialogModel formDialogModel)
        {
            if (string.IsNullOrEmpty(formDialogModel?.ContextEntityId?.Id))
            {
                return;
            }

            var patternCondition = formDialogModel.ContextEntityId.Id.InitIsElementInPatternHierarchyCombinedCondition();
            combinedCondition.AddSubCondition(patternCondition);
        }

        /// <summary>
        /// Combines a negated ElementHasIdIn over the existing user ids with the
        /// IsActiveProjectUser predicate through AND, applied to the ProjectUsers collection.
        /// </summary>
        private IEnumerable<Filter> GetProjectUserFilters(QueryRelationshipPropertyViewModel relationshipProperty)
        {
            var joinedExistingEntityIds = GetJoinedExistingEntityIds(relationshipProperty);
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(InitElementHasIdIn(joinedExistingEntityIds));
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsActiveProjectUser", CombinationOperatorToPreviousCondition = Operator.AND });
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
                CollectionName = "ProjectUsers",
                Condition = combinedCondition
            };
            return new[] { filter };
        }

        /// <summary>
        /// Joins one "stereotype?ids" pair per accepted id with ";". Example: ids S1 and S2 with
        /// existing "a|b" give "S1?a|b;S2?a|b". The predicate is negated.
        /// </summary>
        private static PredicateCondition InitFormRelationshipTargetStereotypeHierarchiesContainsAllIdsIn(IList<string> acceptedStereoTypeHierarchicalIds, string joinEntityIds)
        {
            IList<string> conditions = new List<string>();
            foreach (var acceptedStereoTypeHierarchicalId in acceptedStereoTypeHierarchicalIds)
            {
                conditions.Add(acceptedStereoTypeHierarchicalId + "?" + joinEntityIds);
            }

            return new PredicateCondition
            {
                PredicateType = "FormRelationshipTargetStereotypeHierarchiesContainsAllIdsIn",
                Param = string.Join(";", conditions),
                Negate = true,
            };
        }

        /// <summary>
        /// Negated ElementHasIdIn with the "|"-joined ids as parameter. It is added even when the
        /// string is empty.
        /// </summary>
        private static PredicateCondition InitElementHasIdIn(string joinEntityIds)
        {
            return new PredicateCondition {PredicateType = "ElementHasIdIn", Param = joinEntityIds, Negate = true};
        }

        /// <summary>
        /// Zero ids add nothing, and one id adds a single condition joined by AND. Several ids are
        /// grouped: the group joins by AND and its members by OR, with the first member set to
        /// UNDEFINED. Example: A and B give AND (A OR B).
        /// </summary>
        private static void AddAnyElementInHierarchyHasStereotypeHierarchicalIdInConditions(CombinedCondition contextCondition,
                                                                                    IList<string> acceptedStereoTypeHierarchicalIds)
        {
            if (acceptedStereoTypeHierarchicalIds.Count == 0)
            {
                return;
            }
            if (acceptedStereoTypeHierarchicalIds.Count == 1)
            {
                contextCondition.AddSubCondition(InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(acceptedStereoTypeHierarchicalIds[0], Operator.AND));
            }
            else
            {
                var innerCondition = new CombinedCondition {CombinationOperatorToPreviousCondition = Operator.AND};
                var isFirstCondition = true;
                foreach (var stereoTypeHierarchicalId in acceptedStereoTypeHierarchicalIds)
                {
                    innerCondition.AddSubCondition(InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(stereoTypeHierarchicalId, isFirstCondition ? Operator.UNDEFINED : Operator.OR));
                    isFirstCondition = false;
                }
                contextCondition.AddSubCondition(innerCondition);
            }
        }

        /// <summary>
        /// Callers pass a stereotype hierarchical id as the parameter, along with the operator that
        /// links this condition to the one before it.
        /// </summary>
        private static PredicateCondition InitAnyElementInHierarchyHasStereotypeHierarchicalIdInCondition(string acceptedStereoTypeEntityId, Operator combinationOperatorToPreviousCondition)
        {
            return new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                Param = acceptedStereoTypeEntityId,
                CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition
            };
        }
    }
}
