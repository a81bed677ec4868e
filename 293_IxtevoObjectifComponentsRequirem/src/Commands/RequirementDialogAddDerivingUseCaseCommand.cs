/*
 * Lets the user pick use cases in a browser dialog and records each one as a deriving-use-case
 * link on a requirement dialog model. GetInputViewModel starts the browser at the requirement's
 * owner. GetFilters shapes the browser using the ids of use cases already linked. SetupDialog
 * expands the browser to the requirement's context and accepts only use case view models.
 * ProcessSelection adds one new link item per chosen use case to ChildUseCaseDerivedReqRshps and
 * stores the first pick under SETTING_KEY, which is also the key the input model uses for its
 * preload setting.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using System.Linq;

    [CommandPosition(3000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependentAttribute]
    public class RequirementDialogAddDerivingUseCaseCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        /// <summary>
        /// Used in two places: GetInputViewModel gives it to the browser as the preload setting
        /// key, and SaveSettings stores the last selection under it. If one use changes without the
        /// other, the stored selection and the preload setting point at different keys.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddDerivingUseCaseSetting";

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";

        /// <summary>
        /// get input view model
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <returns>query browser info model</returns>
        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();
            // The browser is built around the requirement's owner entity, and
            // LoadPreloadedEntityChildren also loads that entity's children.
            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        /// <summary>
        /// retrieved filters
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <returns>filters</returns>
        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // Collects the ids of the use cases already linked to this requirement. For example,
            // linked ids a and b give idsString "a|b" and ids "UseCase?a|b".
            List<string> usecasesIDs =
                contextViewModel.ChildUseCaseDerivedReqRshps.Select(view => view.UseCaseId.Id).ToList();
            string idsString = string.Join("|", usecasesIDs);
            string ids = $"{"UseCase"}?{idsString}";
            // Package-level filter that combines AnyElementInHierarchyHasStereotype for UseCase
            // with ElementChildrenContainsAllIdsIn over ids. Negate = true inverts the all-ids
            // test, and the two tests are joined by AND.
            var childrenContainsAllIds = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = new CombinedCondition
                {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype", Param = "UseCase",
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = ids,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true,
                    },
                },
            };
            var filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";
            // Element-level filter: the IPackage, Organization and Project type tests are joined
            // by OR.
            var condition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                },
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                },
                new PredicateCondition
                {
                    PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                    CombinationOperatorToPreviousCondition = Operator.OR,
                },
            };
            // Pattern sub-conditions from the extension are inserted after the three fixed type
            // tests and before the use case test.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(condition, contextViewModel);
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            // The negated ElementHasIdIn over the linked ids is appended last with AND, after all
            // the OR terms, because each operator joins a term to the term before it.
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = idsString,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true,
            });
            filter.Condition = condition;
            var filters = new List<Filter>()
            {
                filter,
                childrenContainsAllIds,
            };

            // Two more filters from extension methods, both keyed on the owner entity, are
            // appended after the two built here.
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);

            return filters;
        }

        /// <summary>
        /// setup browser popup
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <param name="dialogModel">dialog model</param>
        protected override void SetupDialog(
            RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            var dummyVM = new SimpleElementViewModel();
            // Initialised with the requirement's EntityId, or with the owner's id when EntityId is
            // null. It is then passed to QueryContextViewModel on CoreService.
            dummyVM.Init(contextViewModel.EntityId ?? contextViewModel.OwnerEntityId);
            var selectedContextViewModel = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CoreService",
                "QueryContextViewModel",
                contextViewModel,
                dummyVM,
                new List<ViewModel>());
            // If the core service returns no context view model, the browser is left unexpanded.
            if (selectedContextViewModel != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, selectedContextViewModel.EntityId);
            }

            // Only view models with this exact type full name are accepted, and ProcessSelection
            // repeats the same check on the selection.
            dialogModel.AddValidViewModelTypeFullName(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");
        }

        /// <summary>
        ///   Process the selected element from the dialog
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <param name="dialogModel">The select dialog model.</param>
        /// <returns>The selected elements..</returns>
        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel,
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // With no selection, nothing is created and no setting is saved.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // This is an exact full-name comparison, so derived types do not match. The query is
            // lazy and is evaluated again by FirstOrDefault below.
            var filteredList = dialogModel.SelectedElements.Where(
                vm => vm.GetType().FullName ==
                      "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");

            // Loop over all selected ViewModels
            foreach (var selectedViewModel in filteredList)
            {
                // Each new link item is created in the requirement's child collection, with the
                // requirement as ClientElementId and the chosen use case as UseCaseId.
                var newItem = contextViewModel.CreateItemInChildUseCaseDerivedReqRshps(true);
                newItem.UseCaseId = selectedViewModel.EntityId;
                newItem.ClientElementId = contextViewModel.EntityId;
                // These properties are read by name through reflection. The selected type must
                // have public Name, StereoTypeName and StereoTypeHierarchy properties; otherwise
                // GetProperty returns null and the GetValue call throws.
                newItem.SetUseCaseName((string)selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel));
                newItem.SetUseCaseStereoTypeName((string)selectedViewModel.GetType().GetProperty("StereoTypeName").GetValue(selectedViewModel));
                newItem.UseCaseStereoTypeHierarchy = (string)selectedViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedViewModel);
            }

            // Only the first accepted pick is stored. If none was accepted, FirstOrDefault returns
            // null and SaveSettings does nothing.
            SaveSettings(filteredList.FirstOrDefault());

            // Null is returned on this path too, because the links are added directly to the
            // context view model rather than returned.
            return null;
        }

        /// <summary>
        /// Save core ID of the selected element.
        /// </summary>
        /// <param name="selectedViewModel">selected view model from browser</param>
        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Selections without a parent view model are not stored.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        /// <summary>
        /// Query the dialog
        /// </summary>
        /// <param name="contextViewModel">context viee model</param>
        /// <returns>dialog model</returns>
        public override SelectElementsOrActivitiesFromProjectsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
           return base.QueryDialog(contextViewModel, true);
        }
    }
}
