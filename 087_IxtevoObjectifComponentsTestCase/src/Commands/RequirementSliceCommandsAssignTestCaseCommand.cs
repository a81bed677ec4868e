/*
 * Lets the user pick existing test cases from a browser dialog and assign them to a requirement
 * slice. GetInputViewModel seeds the browser query with the slice owner's entity and a settings
 * key. GetFilters limits which packages and elements the browser lists. SetupDialog expands the
 * preloaded entity and limits valid picks to test case view models. ProcessSelection sends the
 * slice and the chosen test cases to the AssignRequirements operation. It then stores the first
 * pick under the same settings key, so that key ties the dialog's preload to what was last saved.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(200), CommandRequiredAccessRight(AccessKind.Write), CommandContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementSliceViewModel")]
    public class RequirementSliceCommandsAssignTestCaseCommand :
        SelectFromDialogAndProcessCmd<ViewModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is read back through EntityToPreloadSettingKey and written in SaveSettings;
        /// changing it in only one place breaks the preload.
        /// </summary>
        private const string SETTING_KEY = "RequirementSliceViewModelAssignTestCaseSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        protected override ViewModel GetInputViewModel(ViewModel contextViewModel)
        {
            // InitNew runs before the properties are set, so initialisation cannot overwrite them.
            var inputModel = new QueryBrowserInfoModel();
            inputModel.InitNew(null);
            inputModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputModel.EntityToPreloadSettingKey = SETTING_KEY;
            // Asks the browser to load the preloaded entity's children as well, so SetupDialog has
            // a subtree to expand.
            inputModel.LoadPreloadedEntityChildren = true;
            return inputModel;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<RiaFilter.Filter> GetFilters(ViewModel contextViewModel)
        {
            // Gathers the ids observed by every child of the slice; for example, children
            // observing A and B give ["A", "B"], joined below as "A|B".
            var entityIdsStringList =
                contextViewModel.GetAllChildren().SelectMany(vm => vm.ObservedEntityIds).Select(id => id.Id).ToList();
            var entityIdsString = string.Join("|", entityIdsStringList);
            // With ids A and B this yields "TestCase?A|B"; with no children it is "TestCase?"
            // followed by an empty list.
            var notInPreloaded = $"{"TestCase"}?{entityIdsString}";

            // Package filter: keeps packages whose hierarchy holds a TestCase stereotype, and
            // which do not contain all of the listed ids as children.
            var mergeBranchCondition = new RiaFilter.CombinedCondition();
            mergeBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "TestCase",
            });
            // Negate inverts the predicate, and AND ties it to the stereotype check above.
            mergeBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = notInPreloaded,
                CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND,
                Negate = true,
            });

            var mergeBranchIntermediateAndRootBranchFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = mergeBranchCondition
            };

            // Element filter, built from sub-conditions that each join the previous one by their
            // own operator: packages or test cases whose id is not already observed by the slice,
            // or patterns in the owner entity's pattern hierarchy.
            var signalBranchCondition = new RiaFilter.CombinedCondition();
            signalBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            signalBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
                CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR,
            });
            // Excludes elements the slice already observes, using the same pipe-joined id string.
            signalBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = entityIdsString,
                CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND,
                Negate = true,
            });
            signalBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR,
            });
            // Uses the owner entity's id, not the slice's, as the hierarchy root.
            signalBranchCondition.AddSubCondition(new RiaFilter.PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND,
                Negate = false,
            });

            // CollectionName "*" applies this condition to every IElement collection.
            var signalBranchFilter = new RiaFilter.Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = signalBranchCondition
            };
            // The element filter comes first, ahead of the package filter.
            return new[] { signalBranchFilter, mergeBranchIntermediateAndRootBranchFilter };
        }

        protected override void SetupDialog(ViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expansion only happens when the browser resolved a preloaded entity; otherwise the
            // dialog opens collapsed.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // Only TestCaseViewModel picks count as valid, and selection requires write access.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
            dialogModel.RequiredAccessKind = AccessKind.Write;
        }

        public override IEnumerable<ViewModel> ProcessSelection(ViewModel contextViewModel,
            SelectElementsDialogModel dialogModel)
        {
            // An empty selection ends here, with no service call and nothing saved.
            if (!dialogModel.SelectedElements.Any())
                return null;

            // Matches the exact full type name, so subclasses of TestCaseViewModel are not picked
            // up.
            var selectedTestCases =
                dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
            if (!selectedTestCases.Any())
                return null;

            // The slice comes first in the parameter list, followed by the test cases;
            // additionalViewModels carries only the slice.
            var paramList = new List<ViewModel> { contextViewModel };
            var additionalViewModels = new List<ViewModel> { contextViewModel };
            paramList.AddRange(selectedTestCases);
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSliceService", "AssignRequirements", contextViewModel, paramList, additionalViewModels);

            // Only the first selected test case is remembered, and it becomes the preload target
            // the next time the dialog opens.
            SaveSettings(selectedTestCases.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Nothing is saved for a view model without a parent.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Needs both the base check and write access on the slice itself.
            return base.CanExecute(contextViewModel) && contextViewModel.HasWriteAccessKind;
        }
    }
}
