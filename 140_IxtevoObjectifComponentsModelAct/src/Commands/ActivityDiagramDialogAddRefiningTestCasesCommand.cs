/*
 * Lets the user pick test cases in a browser dialog and adds one refining relationship per chosen
 * test case to the activity diagram dialog model. The overridden members supply the browser
 * operation, a query model preloaded from a saved setting, and filters that hide test cases
 * already linked. SetupDialog then expands the preloaded entity and accepts only test case view
 * models. ProcessSelection builds the relationship items and stores the first picked test case
 * under SETTING_KEY, the same key the input model reads.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramDialogAddRefiningTestCasesCommand :
        SelectFromDialogAndProcessCmd<ActivityDiagramDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// Used both as the setting the input model preloads from and as the key SaveSettings
        /// writes to, so the two must stay identical.
        /// </summary>
        public const string SETTING_KEY = "ActivityDiagramDialogAddRefiningTestCasesSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// InitNew(null) runs before the properties are set. The diagram's owner is preloaded
        /// together with its children, so the browser opens on that owner.
        /// </summary>
        protected override ViewModel GetInputViewModel(ActivityDiagramDialogModel contextViewModel)
        {
            var parameter = new QueryBrowserInfoModel();
            parameter.InitNew(null);
            parameter.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            parameter.EntityToPreloadSettingKey = SETTING_KEY;
            parameter.LoadPreloadedEntityChildren = true;
            return parameter;
        }

        protected override IEnumerable<Filter> GetFilters(ActivityDiagramDialogModel contextViewModel)
        {
            // Ids of test cases already linked through existing relationships. For ids A and B,
            // idAllString becomes "A|B" and the exclude parameter becomes "TestCase?A|B". With no
            // relationships they are "" and "TestCase?".
            var idList = contextViewModel.ChildActDiagramRefinesTestCaseRshps.Select(view => view.ServerElementId.Id).ToList();
            
            var idAllString = string.Join("|", idList);
            var excludeFilterSting = $"TestCase?{ idAllString }";

            // Package filter: keeps packages whose hierarchy carries the TestCase stereotype,
            // negated-ANDed with the children check, so packages whose children include all linked
            // ids are dropped.
            var testCaseCondition = new CombinedCondition();
            testCaseCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "TestCase"
            });
            testCaseCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = excludeFilterSting,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            var filtersForTestCase = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = testCaseCondition
            };

            // Element filter over every collection ("*"): packages or test-case entities, with the
            // already-linked ids excluded by the negated ElementHasIdIn predicate. The
            // sub-conditions combine in the order added, using the operators given.
            var idElementsCondition = new CombinedCondition();
            idElementsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            idElementsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            idElementsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = idAllString,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            var filtersIdElements = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = idElementsCondition
            };

            // The element filter comes first and the package filter second in the returned
            // sequence.
            return new[] { filtersIdElements, filtersForTestCase };
        }

        /// <summary>
        /// The preloaded entity is expanded only when one was set. Registering the test case view
        /// model type limits which selected elements the dialog treats as valid.
        /// </summary>
        protected override void SetupDialog(ActivityDiagramDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(ActivityDiagramDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // An empty selection returns at once, so no setting is saved.
            if (dialogModel.SelectedElements.Count() < 1)
                return null;
            
            // The match is on the exact runtime type name, so subclasses are not included. The
            // query is lazy and is evaluated again by FirstOrDefault below.
            var testCase = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel");

            foreach (var item in testCase)
            {
                // Each new item links this diagram (client) to the chosen test case (server).
                var viewModel = contextViewModel.CreateItemInChildActDiagramRefinesTestCaseRshps(true);
                viewModel.ClientElementId = contextViewModel.EntityId;
                viewModel.ServerElementId = item.EntityId;
                // Name and StereoTypeHierarchy are read by reflection. The selected view model
                // must expose both as public properties whose values cast to string.
                viewModel.SetServerElementName((string)(item.GetType().GetProperty("Name")).GetValue(item, null));
                viewModel.ServerElementStereoTypeHierarchy = (string)(item.GetType().GetProperty("StereoTypeHierarchy")).GetValue(item, null);
            }

            // Only the first matching test case is remembered. If none matched, null is passed and
            // nothing is saved.
            SaveSettings(testCase.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // A view model without a parent is not saved.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
        }
    }
}
