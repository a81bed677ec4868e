/*
 * Adds requirements that depend on the requirement being edited in a requirement dialog. The
 * command opens a select-elements browser through the browser service's
 * QueryBrowserForSelectElements operation, preloading the dialog owner's entity and its children.
 * Filters built from negated predicates act on the IDs of requirements already linked in either
 * direction and on the requirement's own ID. SetupDialog expands the preloaded entity and
 * registers system requirement view models as valid. ProcessSelection turns each chosen system
 * requirement into a new Depending entry whose source is that requirement, then saves the first
 * choice under the key the browser reads for preloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(7500)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddDependingRequirementCommand 
        : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsDialogModel>
    {
        #region Constants

        /// <summary>
        /// SETTING_KEY links SaveSettings to GetInputViewModel: what is saved after a selection is
        /// the setting key handed to the browser on the next open.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAdDependingRequirementSetting";
        private const string REQUIREMENT_STEREOTYPE = "Requirement";
        private const string PACKAGE_TYPE = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        private const string ELEMENT_TYPE = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        private const string REQUIREMENT_TYPE = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string ALL_COLLECTIONS = "*";
        private const string ANY_ELEMENT_IN_HIERARCHY_HAS_STEREOTYPE = "AnyElementInHierarchyHasStereotype";
        private const string ELEMENT_CHILDREN_CONTAINS_ALL_IDS_IN = "ElementChildrenContainsAllIdsIn";
        private const string IS_OF_TYPE = "IsOfType";
        private const string ELEMENT_HAS_ID_IN = "ElementHasIdIn";
        private const string SYSTEM_REQUIREMENT_VIEW_MODEL_TYPE_NAME = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel";

        #endregion Constants

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            queryBrowserInfoModel.InitNew();
            // Preloads the entity that owns the dialog, and LoadPreloadedEntityChildren also loads
            // its children.
            queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
            return queryBrowserInfoModel;
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // These are the IDs already related to this requirement: the targets of its DependsOn
            // entries and the sources of its Depending entries.
            var dependsOn = contextViewModel.DependsOn.Select(view => view.TargetRequirement.EntityId.Id).ToList();
            var dependings = contextViewModel.Depending.Select(view => view.SourceRequirement.EntityId.Id).ToList();
            // All excluded IDs are joined with '|', ending with the dialog's own requirement ID,
            // or an empty string when it has no entity. For example, DependsOn targets A and B,
            // Depending source C and own ID D give 'A|B|C|D', and excludedIdsParam becomes
            // 'Requirement?A|B|C|D'.
            var excludedIds = string.Join("|",
                                          string.Join("|", dependsOn),
                                          string.Join("|", dependings),
                                          string.Join("|", contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id));
            var excludedIdsParam = string.Format("{0}?{1}", REQUIREMENT_STEREOTYPE, excludedIds);

            var containerFilter = new Filter
                {
                    ContextType = PACKAGE_TYPE,
                    CollectionName = ALL_COLLECTIONS
                };
            // The container filter keeps packages in which some element of the hierarchy has the
            // Requirement stereotype, ANDed with a negated ElementChildrenContainsAllIdsIn. That
            // predicate takes the stereotype and the ID list joined by '?'.
            var containerCondition = new CombinedCondition();
            containerCondition.AddSubCondition(new PredicateCondition { PredicateType = ANY_ELEMENT_IN_HIERARCHY_HAS_STEREOTYPE, Param = REQUIREMENT_STEREOTYPE });
            containerCondition.AddSubCondition(new PredicateCondition { PredicateType = ELEMENT_CHILDREN_CONTAINS_ALL_IDS_IN, Param = excludedIdsParam, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            containerFilter.Condition = containerCondition;

            var elementFilter = new Filter
                {
                    ContextType = ELEMENT_TYPE,
                    CollectionName = ALL_COLLECTIONS
                };
            // The element filter starts with IsOfType package and adds any type-pattern
            // sub-conditions the context model contributes. It then ORs in IsOfType Requirement
            // and finally ANDs a negated ElementHasIdIn on the plain excluded ID list.
            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition { PredicateType = IS_OF_TYPE, Param = PACKAGE_TYPE });
            elementCondition.AddTypeFilterPatternSubConditions(contextViewModel);
            elementCondition.AddSubCondition(new PredicateCondition { PredicateType = IS_OF_TYPE, Param = REQUIREMENT_TYPE, CombinationOperatorToPreviousCondition = Operator.OR });
            elementCondition.AddSubCondition(new PredicateCondition { PredicateType = ELEMENT_HAS_ID_IN, Param = excludedIds, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            elementFilter.Condition = elementCondition;

            return new[] { elementFilter , containerFilter };
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // The preloaded entity is expanded only when the queried dialog model came back with
            // one.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // ProcessSelection later matches selections against this same type full name.
            dialogModel.AddValidViewModelTypeFullName(SYSTEM_REQUIREMENT_VIEW_MODEL_TYPE_NAME);
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // An empty selection returns null without creating entries or saving settings. The
            // method also returns null on the normal path.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // Only selected items whose runtime type full name equals the system requirement name
            // are processed, so packages and other elements are ignored. This query is lazy and is
            // evaluated again by FirstOrDefault below.
            var reqAdded = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == SYSTEM_REQUIREMENT_VIEW_MODEL_TYPE_NAME);
            foreach (var selectedReq in reqAdded)
            {
                // Each match gets a new Depending entry created with local initialization. Its
                // SourceRequirement is then set to the requirement's
                // ReqDialogRequirementViewModel, queried by entity ID.
                var addedReq = contextViewModel.CreateItemInDepending(localInitialization: true);
                try
                {
                    var viewModel = selectedReq.EntityId.QueryViewModel<ReqDialogRequirementViewModel>();
                    addedReq.SourceRequirement = viewModel;
                }
                catch (MultiUserException)
                {
                    // On MultiUserException, the entry just created is removed before rethrowing,
                    // so no Depending item is left without a source. Entries added for earlier
                    // selections in the loop are kept.
                    contextViewModel.RemoveItemFromDepending(addedReq);
                    throw;
                }
            }
            // The first added requirement becomes the saved setting. If nothing matched,
            // FirstOrDefault yields null and SaveSettings does nothing.
            SaveSettings(reqAdded.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // A selection without a parent view model is not saved.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }
    }
}
