/*
 * Lets the user pick test cases in a browser dialog and adds each one as a predecessor of the test
 * case edited in a TestCaseDialogModel. The base command queries the browser service with the
 * filters from GetFilters. These filters leave out ids that are already linked in either
 * direction, as well as the edited test case's own id. SetupDialog expands any preloaded entity
 * and registers TestCaseViewModel as the valid selection type. ProcessSelection then creates one
 * predecessor entry for each new pick, sets a flag on the dialog, and saves the first selected
 * element under this command's setting key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(4400)]
    [CommandRequiredAccessRight()]
    public class TestCaseDialogAddPredecessorTestCasesCommand : SelectFromDialogAndProcessCmd<TestCaseDialogModel,
        SelectElementsDialogModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";
        /// <summary>
        /// This key keeps this dialog's saved selection apart from the successor command's, which
        /// uses its own key.
        /// </summary>
        private const string SETTING_KEY = "TestCaseDialogAddPredecessorTestCasesSetting";

        /// <summary>
        /// The dialog model is changed in place, and null is returned instead of a collection of
        /// created view models.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(TestCaseDialogModel contextViewModel,
            SelectElementsDialogModel dialogModel)
        {
            foreach (ViewModel viewModel in dialogModel.SelectedElements)
            {
                // Elements that are not test cases are skipped, and so is the edited test case
                // itself, so a test case never becomes its own predecessor.
                if (viewModel is TestCaseViewModel testCase && testCase.EntityId != contextViewModel.EntityId)
                {
                    // An entry is created only if no existing predecessor item has the picked test
                    // case's EntityId. For example, picking A when A is already listed adds
                    // nothing.
                    if (!contextViewModel.PredecessorTestCases.Select(ptc => ptc.EntityId).Contains(testCase.EntityId))
                    {
                        // The picked test case becomes the server end of the link and the edited
                        // test case the client end, the reverse of the successor command.
                        // ParentSuccessorTestCaseId holds the edited test case, which is the
                        // successor in this link.
                        var newPredecessorTestCase = contextViewModel.CreateItemInPredecessorTestCases(true);
                        newPredecessorTestCase.PredecessorTestCaseId = testCase.EntityId;
                        newPredecessorTestCase.PredecessorTestCaseName = testCase.Name;
                        newPredecessorTestCase.ServerElementId = testCase.EntityId;
                        newPredecessorTestCase.ServerElementName = testCase.Name;
                        newPredecessorTestCase.ClientElementId = contextViewModel.EntityId;
                        newPredecessorTestCase.ClientElementName = contextViewModel.Name;
                        newPredecessorTestCase.ParentSuccessorTestCaseId = contextViewModel.EntityId;
                        // The flag is set only when an entry is actually created. A selection made
                        // up entirely of duplicates leaves it unchanged.
                        contextViewModel.HasAddPredecessorTestCase = true;
                    }
                }
            }

            // Only the first selected element is saved. An empty selection gives null through
            // FirstOrDefault, and SaveSettings then does nothing.
            SaveSettings(dialogModel.SelectedElements.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // An element with no parent view model is not saved.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters(TestCaseDialogModel contextViewModel)
        {
            // Both filters are built from one list: current predecessor ids, current successor
            // ids, and the edited test case's id.
            var excludetextwithChildren = GetExistingPredecessorEntityIds(contextViewModel);
            var excludeElementsString = String.Join("|", excludetextwithChildren);
            // For the ids a and b, this gives a|b for the id filter and TestCase?a|b for the
            // package children check.
            var excludeTestCasesOrContainer = string.Format("{0}?{1}", "TestCase", excludeElementsString);

            // The package filter ANDs AnyElementInHierarchyHasStereotype with TestCase and a
            // negated ElementChildrenContainsAllIdsIn over the prefixed id list.
            Filter isIgnoredCommentElement = new Filter();
            isIgnoredCommentElement.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            isIgnoredCommentElement.CollectionName = "*";
            CombinedCondition isIgnoredCommentExcludeTestCaseOrContainer = new CombinedCondition();
            isIgnoredCommentExcludeTestCaseOrContainer.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "TestCase" });
            isIgnoredCommentExcludeTestCaseOrContainer.AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = excludeTestCasesOrContainer, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            isIgnoredCommentElement.Condition = isIgnoredCommentExcludeTestCaseOrContainer;

            Filter isValidTestCase = new Filter();
            isValidTestCase.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            isValidTestCase.CollectionName = "*";
            // The sub-conditions are added in this order: package type, then whatever
            // AddTypeFilterPatternSubConditions adds for this dialog, then OR the test case type,
            // then AND NOT one of the excluded ids.
            CombinedCondition containsTypeElement = new CombinedCondition();
            containsTypeElement.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            containsTypeElement.AddTypeFilterPatternSubConditions(contextViewModel);
            containsTypeElement.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", CombinationOperatorToPreviousCondition = Operator.OR });
            containsTypeElement.AddSubCondition(new PredicateCondition { PredicateType = "ElementHasIdIn", Param = excludeElementsString, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true });
            isValidTestCase.Condition = containsTypeElement;

            // The returned array holds the test case filter first and the package filter second.
            return new[]
                {
                    isValidTestCase,
                    isIgnoredCommentElement
                };
        }

        protected override void SetupDialog(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // When a preloaded entity id is set, the browser is expanded to that entity and its
            // children.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            // This registered type is the same one ProcessSelection checks for with its type test.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
        }

        private List<string> GetExistingPredecessorEntityIds(TestCaseDialogModel contextViewModel)
        {
            var predecessorTestCaseIds = contextViewModel.PredecessorTestCases.Select(controlflow => controlflow.PredecessorTestCaseId);
            var reversedTestCases = contextViewModel.SuccessorTestCases.Select(controlflow => controlflow.SuccessorTestCaseId);
            var excludetextwithChildren = new List<string>();

            // The list holds predecessor ids first, then successor ids, and the edited test case's
            // Id is added only when it is set. For example, predecessor p1, successor s1 and Id t
            // give [p1, s1, t].
            excludetextwithChildren = predecessorTestCaseIds.Select(ptc => ptc.Id).ToList();
            excludetextwithChildren = excludetextwithChildren.Concat(reversedTestCases.Select(stc => stc.Id)).ToList();
            if (contextViewModel.Id != null)
            {
                excludetextwithChildren.Add(contextViewModel.Id);
            }

            return excludetextwithChildren;
        }
    }
}
