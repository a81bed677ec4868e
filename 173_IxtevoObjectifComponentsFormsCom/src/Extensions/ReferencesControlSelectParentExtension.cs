/*
 * Extension methods on a relationship property view model that build the "select target and
 * stereotype" dialog used to choose the parent for a new referenced element. QuerySelectDialog is
 * the shared builder. It derives an execution context from the form dialog and gets the dialog
 * model from a setting service operation, keyed by form, property and direction. It then restricts
 * the dialog with filters built from the accepted parent types. GetTargetParent shows that dialog
 * and wraps the chosen id. QuerySelectDialogForFileProductDrop supplies the dialog for the file
 * drop code above with stereotype checks switched off. InitBrowserStereoTypeValidation separately
 * copies the property's accepted stereotype hierarchies onto a browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    public static class ReferencesControlSelectParentExtension
    {
        /// <summary>
        /// Unknown makes QuerySelectDialog return null. ElementFromOrganization makes the dialog
        /// select an organization element as owner.
        /// </summary>
        public enum ExecutionContext
        {
            Unknown,
            ElementOrActivity,
            ElementFromOrganization
        }
        /// <summary>
        /// Together these two ids name the service operation that ExecuteOperation calls to produce
        /// the dialog model.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";
        /// <summary>
        /// Returns null when no dialog can be built, when it is cancelled, or when nothing is
        /// selected. Otherwise it returns a new element view model initialised with the selected
        /// target id.
        /// </summary>
        public static ViewModel GetTargetParent(this QueryRelationshipPropertyViewModel referenceProperty, FormDialogModel formDialog, QueryRelationshipPropertyCreateCommandViewModel contextViewModel, object contextView, SemanticPoint position)
        {
            var selectTargetAndStereoParentDialog = QueryDialog(referenceProperty, formDialog, contextViewModel.AcceptedEntityTypeName, contextViewModel.AcceptedStereoTypeEntityId);

            if (selectTargetAndStereoParentDialog == null)
            {
                return null;
            }

            ViewModel parentTarget = null;
            try
            {
                EntityId targetId = null;
                // With a position, the dialog opens there and the selected id is taken unchecked;
                // the null test below still keeps a null selection from producing a parent.
                if (position != null)
                {
                    if (ViewModelService.ViewService.ShowDialogAtPosition(selectTargetAndStereoParentDialog, null, position))
                    {
                        targetId = selectTargetAndStereoParentDialog.SelectedTargetId;
                    }
                }
                else
                {
                    if (ViewModelService.ViewService.ShowDialog(selectTargetAndStereoParentDialog, contextView) &&
                        selectTargetAndStereoParentDialog.SelectedTargetId != null)
                    {
                        targetId = selectTargetAndStereoParentDialog.SelectedTargetId;
                    }
                }

                if (targetId != null)
                {
                    parentTarget = new SimpleElementViewModel();
                    parentTarget.Init(selectTargetAndStereoParentDialog.SelectedTargetId);
                }
            }
            finally
            {
                // The dialog model is removed from the view model factory in every case, including
                // when showing it throws, so each call gets a fresh dialog instance.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetAndStereoParentDialog);
            }

            return parentTarget;
        }

        /// <summary>
        /// Asks for file product targets with no stereotype and ignoreStereoTypeCheck set, so the
        /// first available target type with that entity name is used whatever its stereotype.
        /// </summary>
        public static SelectTargetAndStereoTypeDialogModel QuerySelectDialogForFileProductDrop(this QueryRelationshipPropertyViewModel referenceProperty, FormDialogModel formDialog)
        {
            return QuerySelectDialog(referenceProperty, formDialog, "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
                null, ignoreStereoTypeCheck: true);
        }

        /// <summary>
        /// Variant that requires the available target type's stereotype to match
        /// acceptedStereoTypeEntityId, with two nulls counting as a match.
        /// </summary>
        public static SelectTargetAndStereoTypeDialogModel QueryDialog(this QueryRelationshipPropertyViewModel referenceProperty, FormDialogModel formDialog, string acceptedEntityTypeName, EntityId acceptedStereoTypeEntityId)
        {
            return QuerySelectDialog(referenceProperty, formDialog, acceptedEntityTypeName, acceptedStereoTypeEntityId, ignoreStereoTypeCheck: false);
        }

        /// <summary>
        /// Returns null for a blank entity type name or an Unknown context, which arises when the
        /// property or form dialog is null. Otherwise it returns a fully configured dialog model
        /// that has not yet been shown.
        /// </summary>
        public static SelectTargetAndStereoTypeDialogModel QuerySelectDialog(this QueryRelationshipPropertyViewModel referenceProperty, FormDialogModel formDialog, string acceptedEntityTypeName,
            EntityId acceptedStereoTypeEntityId, bool ignoreStereoTypeCheck)
        {
            if (string.IsNullOrWhiteSpace(acceptedEntityTypeName))
            {
                return null;
            }

            var executionContext = GetExecutionContext(referenceProperty, formDialog);
            var isSelectOwner = false;
            switch (executionContext)
            {
                case ExecutionContext.ElementOrActivity:
                    break;
                case ExecutionContext.ElementFromOrganization:
                    isSelectOwner = true;
                    break;
                default:
                    return null;
            }

            IList<ViewModel> additionalInformation = new List<ViewModel>();
            // A wait cursor is forced while the service call and filter building run; the finally
            // block resets it even if they throw.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
                    typeof(ViewModel));
            SelectTargetAndStereoTypeDialogModel selectTargetAndStereoTypeDialogModel;
            try
            {
                var acceptedTargetStereoTypeHierarchies = GetAcceptedStereoTypeHierarchies(referenceProperty, acceptedEntityTypeName, acceptedStereoTypeEntityId, ignoreStereoTypeCheck);

                var newSetting = new SelectTargetAndStereoTypeSettingViewModel();
                newSetting.InitNew(null);
                // The setting name ties the stored dialog settings to this form, property and
                // reference direction; it becomes null when the key cannot be built.
                newSetting.Name = CreateSettingKey(referenceProperty);
                newSetting.IsStereoTypeSelectable = false;
                newSetting.IsReferenceTargetSelectable = false;
                // Target-based selection is used only when the form dialog creates through a
                // dialog.
                newSetting.UseTargetForSelection = formDialog.IsCreateWithDialog;
                newSetting.TargetAcceptedStereoTypeHierarchies = acceptedTargetStereoTypeHierarchies;

                // Both view models point at the form's context entity: the first is the
                // operation's subject, and the second is passed first in the additional
                // information, ahead of the new setting.
                var settingVM = new SimpleElementViewModel();
                settingVM.Init(formDialog.ContextEntityId);
                var parentContextVM = new SimpleElementViewModel();
                parentContextVM.Init(formDialog.ContextEntityId);
                additionalInformation.Add(parentContextVM);
                additionalInformation.Add(newSetting);
                // Get Select Parent Dialog
                selectTargetAndStereoTypeDialogModel = (SelectTargetAndStereoTypeDialogModel)ViewModelService
                                   .ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, settingVM, additionalInformation);

                // These properties are set after the service returns, so they override anything
                // the service put into the dialog model.
                selectTargetAndStereoTypeDialogModel.SelectTargetFilters =
                    GetFilters(referenceProperty, formDialog, executionContext, acceptedEntityTypeName, acceptedStereoTypeEntityId, ignoreStereoTypeCheck);
                selectTargetAndStereoTypeDialogModel.AcceptedTargetStereoTypeHierarchies = acceptedTargetStereoTypeHierarchies;
                selectTargetAndStereoTypeDialogModel.RequiredAccessKind = AccessKind.Create;
                selectTargetAndStereoTypeDialogModel.IsSelectOrganizationElement = isSelectOwner;
                selectTargetAndStereoTypeDialogModel.IsStereoTypeSelectionDisabled = true;
                selectTargetAndStereoTypeDialogModel.IsReferenceTargetSelectable = false;
                selectTargetAndStereoTypeDialogModel.TargetLabelLocalizationKey = "SelectElementDialog_SelectOwnerElement";
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            return selectTargetAndStereoTypeDialogModel;
        }

        /// <summary>
        /// Merges the ContextStereoTypeHierarchies of every matching parent type without
        /// duplicates, keeping the order they are first seen in. For example, parent types with [A,
        /// B] and [B, C] give [A, B, C].
        /// </summary>
        private static List<string> GetAcceptedStereoTypeHierarchies(this QueryRelationshipPropertyViewModel contextRelationshipProperty, string acceptedEntityTypeName,
            EntityId acceptedStereoTypeEntityId, bool ignoreStereoTypeCheck = false)
        {
            var acceptedTargetStereoTypeHierarchies = new List<string>();

            if (contextRelationshipProperty == null)
            {
                return acceptedTargetStereoTypeHierarchies;
            }
            var availableParentTypes = GetAvailableParentTypes(contextRelationshipProperty, acceptedEntityTypeName, acceptedStereoTypeEntityId, ignoreStereoTypeCheck);

            foreach (var availableParentType in availableParentTypes)
            {
                foreach (var availableStereoTypeHierarchy in availableParentType.ContextStereoTypeHierarchies)
                {
                    if (!acceptedTargetStereoTypeHierarchies.Contains(availableStereoTypeHierarchy))
                    {
                        acceptedTargetStereoTypeHierarchies.Add(availableStereoTypeHierarchy);
                    }
                }
            }

            return acceptedTargetStereoTypeHierarchies;
        }

        /// <summary>
        /// Scans AvailableTargetTypes in order and returns the parent types of the first one whose
        /// entity type name matches and, unless ignoreStereoTypeCheck is set, whose stereotype
        /// matches. Any later matches are ignored, and an empty list is returned when nothing
        /// matches.
        /// </summary>
        private static IList<QueryRelationshipPropertyAvailableParentTypeViewModel> GetAvailableParentTypes(this QueryRelationshipPropertyViewModel contextRelationshipProperty, string acceptedEntityTypeName,
            EntityId acceptedStereoTypeEntityId, bool ignoreStereoTypeCheck = false)
        {
            // Two null ids are equal, a single null is unequal, and otherwise only the Id values
            // are compared.
            bool AreStereoTypesEqual(EntityId contextStereoTypeId, EntityId otherStereoTypeId)
            {
                if (contextStereoTypeId == null && otherStereoTypeId == null)
                {
                    return true;
                }
                if (contextStereoTypeId == null || otherStereoTypeId == null)
                {
                    return false;
                }
                return contextStereoTypeId.Id == otherStereoTypeId.Id;
            }

            var availableParentTypes = new List<QueryRelationshipPropertyAvailableParentTypeViewModel>();

            if (contextRelationshipProperty == null)
            {
                return availableParentTypes;
            }

            foreach (var queryRelationshipAvailableTargetType in contextRelationshipProperty.AvailableTargetTypes)
            {
                if (queryRelationshipAvailableTargetType.AcceptedEntityTypeName != acceptedEntityTypeName)
                {
                    continue;
                }
                if (!ignoreStereoTypeCheck &&
                    !AreStereoTypesEqual(queryRelationshipAvailableTargetType.AcceptedStereoTypeEntityId, acceptedStereoTypeEntityId))
                {
                    continue;
                }
                return queryRelationshipAvailableTargetType.AvailableParentTypes;
            }

            return availableParentTypes;
        }

        /// <summary>
        /// An organization context kind on the form's context entity selects
        /// ElementFromOrganization. Every other case with both arguments present, including a null
        /// context entity, gives ElementOrActivity.
        /// </summary>
        public static ExecutionContext GetExecutionContext(this QueryRelationshipPropertyViewModel contextRelationshipProperty, FormDialogModel contextFormDialogModel)
        {
            if (contextRelationshipProperty == null || contextFormDialogModel == null)
            {
                return ExecutionContext.Unknown;
            }
            if (contextFormDialogModel.ContextEntityId != null &&
                contextFormDialogModel.ContextEntityId.ContextKind == ContextKind.Organization)
            {
                return ExecutionContext.ElementFromOrganization;
            }
            return ExecutionContext.ElementOrActivity;
        }

        /// <summary>
        /// Returns the element filter, and then the pattern filter when the form has a context
        /// entity. The element filter's condition ORs one hierarchical-stereotype predicate for
        /// each super stereotype id of each available parent type.
        /// </summary>
        private static List<Filter> GetFilters(this QueryRelationshipPropertyViewModel contextRelationshipProperty, FormDialogModel formDialogModel,
            ExecutionContext executionContext, string acceptedEntityType, EntityId acceptedStereoTypeEntityId, bool ignoreStereoTypeCheck)
        {
            var filters = new List<Filter>();
            var elementNamespaceFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var processManualElements = new CombinedCondition();
            var availableParentTypes = GetAvailableParentTypes(contextRelationshipProperty, acceptedEntityType, acceptedStereoTypeEntityId, ignoreStereoTypeCheck);
            foreach (var queryRelationshipPropertyAvailableParentTypeViewModel in availableParentTypes)
            {
                foreach (var stereoTypeId in queryRelationshipPropertyAvailableParentTypeViewModel.ContextHierarchicalSuperStereotypeIds)
                {
                    processManualElements.AddSubCondition(new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                        Param = stereoTypeId,
                        CombinationOperatorToPreviousCondition = Operator.OR
                    });
                }
            }

            // With no available parent types, this combined condition stays without
            // sub-conditions.
            elementNamespaceFilter.Condition = processManualElements;
            filters.Add(elementNamespaceFilter);
            
            AddPatternFilter(formDialogModel, filters);

            return filters;
        }

        /// <summary>
        /// Builds
        /// "FormControlReferencesViewCreateRelationshipSetting_&lt;formId&gt;_&lt;key&gt;_&lt;Source|Target&gt;".
        /// For example, form F1, key P and a source-side context give "..._F1_P_Source". It returns
        /// null if the top-most view model is not a form dialog or if building the key throws.
        /// </summary>
        private static string CreateSettingKey(this QueryRelationshipPropertyViewModel referenceProperty)
        {
            try
            {
                var topMostViewModel = referenceProperty.TopMostViewModel as FormDialogModel;
                if (topMostViewModel == null)
                {
                    return null;
                }

                var formId = topMostViewModel.FormEntityId.Id;
                var propertyId = referenceProperty.Key;
                var referenceDirection = referenceProperty.ContextIsSource ? "Source" : "Target";
                var settingName = string.Join("_", new[]
                {
                    "FormControlReferencesViewCreateRelationshipSetting",
                    formId,
                    propertyId,
                    referenceDirection
                });
                return settingName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when the property is null or has no target types. Each non-blank
        /// AcceptedStereoTypeHierarchy is registered whole, and its first '|' segment becomes a
        /// valid stereotype: "A|B|C" registers "A|B|C" and "A".
        /// </summary>
        public static void InitBrowserStereoTypeValidation(this QueryRelationshipPropertyViewModel queryRelationshipPropertyViewModel,
            IBrowserWithStereoTypeValidation browser)
        {
            if (queryRelationshipPropertyViewModel?.AvailableTargetTypes == null || queryRelationshipPropertyViewModel.AvailableTargetTypes.Count == 0)
            {
                return;
            }

            foreach (var availableTargetType in queryRelationshipPropertyViewModel.AvailableTargetTypes)
            {
                if (!string.IsNullOrWhiteSpace(availableTargetType.AcceptedStereoTypeHierarchy))
                {
                    browser.AddAcceptedStereoTypeHierarchy(availableTargetType.AcceptedStereoTypeHierarchy);
                        browser.AddValidStereotype(
                            availableTargetType.AcceptedStereoTypeHierarchy.Split('|').FirstOrDefault());
                    
                }
            }
        }

        /// <summary>
        /// Adds a second element filter, only when the form has a context entity. The filter is
        /// (not IsOfType Pattern OR IsElementInPatternHierarchy of the context) AND (not
        /// HasStereoType Templates OR IsParentOrInHierarchyOf the context).
        /// </summary>
        private static void AddPatternFilter(FormDialogModel formDialogModel, IList<Filter> filters)
        {
            if (formDialogModel?.ContextEntityId == null)
            {
                return;
            }

            var restrictPatternHierarchy = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };

            var linkPatternsFilter = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };

            // query type Pattern
            restrictPatternHierarchy.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                Negate = true
            });
            restrictPatternHierarchy.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = formDialogModel.ContextEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            linkPatternsFilter.AddSubCondition(new PredicateCondition
            {
                PredicateType = "HasStereoType",
                Param = "Templates",
                Negate = true
            });
            linkPatternsFilter.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsParentOrInHierarchyOf",
                Param = formDialogModel.ContextEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            // The two groups are nested inside one combined condition, so each keeps its OR inside
            // it while the groups themselves are joined by AND.
            var linkPattern = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.AND };
            linkPattern.AddSubCondition(restrictPatternHierarchy);
            linkPattern.AddSubCondition(linkPatternsFilter);

            var restrictPatterns = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = linkPattern
            };

            filters.Add(restrictPatterns);
        }
    }
}
