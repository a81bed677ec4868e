/*
 * Lets the user pick system requirements in a project browser dialog and adds each one to the
 * requirement dialog's DerivedFrom list. GetInputViewModel and GetFilters prepare the browser: it
 * starts at the dialog's owner entity and hides requirements already linked in either direction,
 * as well as the dialog's own entity. SetupDialog expands the browser and registers the accepted
 * view model type. ProcessSelection turns the accepted selection into DerivedFrom items and saves
 * the first selected element under SETTING_KEY, the same key the input model is given for
 * preloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(4900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddDerivedRequirementCommand
        : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        #region Constants

        /// <summary>
        /// Read back through EntityToPreloadSettingKey and written by SaveSettings; the deriving
        /// command uses its own key, so the two dialogs keep separate settings.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddDerivedRequirementSetting";

        #endregion

        #region Properties

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementsOrActivitiesFromProjects"; }
        }
        #endregion

        #region Methods

        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            // The model is initialized first, then pointed at the owner entity as the entity to
            // preload, children included.
            var model = new QueryBrowserInfoModel();
            model.InitNew(null);
            model.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            model.EntityToPreloadSettingKey = SETTING_KEY;
            model.LoadPreloadedEntityChildren = true;

            return model;
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // The ids to hide are the targets already in DerivedFrom, the sources already in
            // Deriving and the dialog's own entity id (empty when EntityId is null); for example,
            // targets A and B, source C and entity D give "A|B|C|D".
            var derivedFromViews = contextViewModel.DerivedFrom.Select(view => view.TargetRequirement.EntityId.Id).ToList();
            var derivingViews = contextViewModel.Deriving.Select(view => view.SourceRequirement.EntityId.Id).ToList();
            var excludeIdsStr = string.Join("|", new[] { string.Join("|", derivedFromViews), string.Join("|", derivingViews), string.Join("|", new[] { contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id }) });

            const string queryRequirementName = "Requirement";
            // The stereotype name is put in front of the exclude list, as in
            // "Requirement?A|B|C|D", to form the single parameter of the children predicate below.
            var queryTreeParameters = queryRequirementName + "?" + excludeIdsStr;
            // A package passes when the stereotype predicate holds for its hierarchy and
            // ElementChildrenContainsAllIdsIn, negated, is false for that parameter.
            var packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = queryRequirementName
            });
            packageCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Param = queryTreeParameters,
                Negate = true
            });
            var filterForIPackage = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = packageCondition
            };

            // Each sub-condition joins the one added before it through its
            // CombinationOperatorToPreviousCondition: OR for the type checks, and AND for the
            // final negated ElementHasIdIn over the exclude list.
            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
            });
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"
            });
            // Pattern-based type conditions built from the context view model go between the
            // project and requirement checks, so their position in the OR chain depends on this
            // call's order.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(elementCondition, contextViewModel);
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
            });
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Param = excludeIdsStr,
                Negate = true
            });
            var filterForIElement = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };
            var filters = new List<Filter> { filterForIElement, filterForIPackage };
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            return filters;
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // The browser is expanded only when the session is an ObjectifSessionInfo with a
            // context entity. It expands the preloaded entity when that entity's ContextId text
            // equals the session's context id, and expands the session's context entity otherwise.
            if (ViewModelService.SessionInfo is ObjectifSessionInfo info && info.ContextEntityId != null)
            {
                if (dialogModel.PreloadedEntityId != null && dialogModel.PreloadedEntityId.ContextId.ToString() ==
                    info.ContextEntityId.Id)
                {
                    BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
                }
                else
                {
                    BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, info.ContextEntityId);
                }
            }

            // This is the same full type name that ProcessSelection matches selections against.
            dialogModel.AddValidViewModelTypeFullName(
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }
            // The exact runtime type name is compared, so subclasses do not match; the query is
            // lazy and is enumerated by both the loop and FirstOrDefault.
            var selectedVms = dialogModel.SelectedElements
                .Where(vm => vm.GetType().FullName ==
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");

            foreach (var select in selectedVms)
            {
                // The item is created before the requirement is queried. On MultiUserException it
                // is removed and the exception is rethrown, while items filled for earlier
                // selections stay.
                var tmp = contextViewModel.CreateItemInDerivedFrom(true);
                try
                {
                    var selectedRequirement =
                        ViewModelService.QueryViewModel<ReqDialogRequirementViewModel>(select.EntityId, 1, null);
                    tmp.TargetRequirement = selectedRequirement;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromDerivedFrom(tmp);
                    throw;
                }
            }

            // Only the first matching element is saved; when none matched, null is passed and
            // nothing is stored.
            SaveSettings(selectedVms.FirstOrDefault());

            return null;
        }
        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Null or parentless elements are not saved, and the SaveAsync result is neither
            // awaited nor checked.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override SelectElementsOrActivitiesFromProjectsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }
        #endregion
    }
}
