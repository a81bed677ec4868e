/*
 * Lets the user pick system requirements in a project browser dialog and adds each one to the
 * requirement dialog's Deriving list, with the picked requirement as the item's source.
 * GetInputViewModel preloads the owner entity and its children. GetFilters hides requirements
 * already in DerivedFrom or Deriving, as well as the dialog's own entity. SetupDialog expands the
 * browser and accepts only the system requirement view model type. ProcessSelection fills Deriving
 * and stores the first selected element under SETTING_KEY, which the input model also uses as its
 * preload setting key.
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
    [CommandPosition(5300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddDerivingRequirementCommand
        : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        #region Constants

        /// <summary>
        /// Written by SaveSettings and handed to the input model for preloading; it is distinct
        /// from the derived-from command's key.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddDerivingRequirementSetting";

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
            // After InitNew, the model is set to preload the dialog's owner entity along with its
            // children.
            var model = new QueryBrowserInfoModel();
            model.InitNew(null);
            model.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            model.EntityToPreloadSettingKey = SETTING_KEY;
            model.LoadPreloadedEntityChildren = true;

            return model;
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // The exclude list joins DerivedFrom targets, Deriving sources and the own entity id
            // with "|". For example, target X, sources Y and Z and entity W give "X|Y|Z|W", and a
            // null EntityId contributes an empty part.
            var derivedFromViews = contextViewModel.DerivedFrom.Select(view => view.TargetRequirement.EntityId.Id).ToList();
            var derivingViews = contextViewModel.Deriving.Select(view => view.SourceRequirement.EntityId.Id).ToList();
            var excludeIdsStr = string.Join("|", new[] { string.Join("|", derivedFromViews), string.Join("|", derivingViews), string.Join("|", new[] { contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id }) });

            const string queryRequirementName = "Requirement";
            // With the example above, this parameter becomes "Requirement?X|Y|Z|W".
            var queryTreeParameters = queryRequirementName + "?" + excludeIdsStr;
            // Packages are kept when the Requirement stereotype predicate holds and the negated
            // children predicate, given that parameter, also holds.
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

            // The type checks join their predecessors by OR. The last sub-condition, a negated
            // ElementHasIdIn over the exclude list, joins by AND.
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
            // The extension appends its own sub-conditions from the context view model; they land
            // between the project and requirement checks.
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
            // The element filter is listed first and the package filter second, and the
            // organization and project template filters for the owner entity are then added to the
            // same list.
            var filters = new List<Filter> { filterForIElement, filterForIPackage };
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            return filters;
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // Without an ObjectifSessionInfo that has a context entity, the browser is not
            // expanded. When the preloaded entity's ContextId text matches the session's context
            // id, that entity is expanded; otherwise the session's context entity is expanded.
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

            // This is registered in every case and matches the type name filtered on in
            // ProcessSelection.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // An empty selection returns immediately, leaving Deriving and the settings unchanged.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }
            // Only objects whose exact runtime type has this full name are kept; the lazy query is
            // enumerated twice.
            var selectedVms = dialogModel.SelectedElements
                .Where(vm => vm.GetType().FullName ==
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");

            foreach (var select in selectedVms)
            {
                // Each Deriving item exists before its source is queried. A MultiUserException
                // removes that item and is rethrown, while items from earlier iterations remain.
                var tmp = contextViewModel.CreateItemInDeriving(true);
                try
                {
                    var selectedRequirement = ViewModelService.QueryViewModel<ReqDialogRequirementViewModel>(select.EntityId, 1, null);
                    tmp.SourceRequirement = selectedRequirement;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromDeriving(tmp);
                    throw;
                }
            }

            // Only the first matching element is saved, and nothing is saved when none matched.
            SaveSettings(selectedVms.FirstOrDefault());

            return null;
        }
        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Null or parentless elements are not saved, and the asynchronous save is not awaited.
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
