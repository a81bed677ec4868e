/*
 * Lets the user pick use cases in a browser dialog and attach them to a test case as verify
 * relationships. The overrides feed a SelectFromDialogAndProcessCmd. GetInputViewModel preloads
 * the browser at the test case's owner entity, using SETTING_KEY as its setting key. GetFilters
 * limits what the browser offers, and SetupDialog expands the preload and accepts only use case
 * view models. ProcessSelection creates one relationship per selected use case and saves a setting
 * under the same key. A companion command removes the relationship currently selected in the test
 * case dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseDialogAddUseCaseCommand : SelectFromDialogAndProcessCmd<TestCaseDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// Shared by GetInputViewModel, which names it as the preload setting key, and
        /// SaveSettings, which saves under it, so both refer to one stored setting.
        /// </summary>
        private const string SETTING_KEY = "TestCaseDialogAddUseCaseSetting";

        protected override String ModelServiceId 
        {
            get 
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override String OperationId 
        {
            get 
            {
                return "QueryBrowserForSelectElements";
            }
        }

        /// <summary>
        /// Builds a fresh QueryBrowserInfoModel, calling InitNew(null) before the properties are
        /// assigned. It asks for the preloaded entity's children to be loaded, which matches the
        /// expansion SetupDialog performs for the preloaded element.
        /// </summary>
        protected override ViewModel GetInputViewModel(TestCaseDialogModel contextViewModel) 
        {
            QueryBrowserInfoModel dialogInputViewModel = new QueryBrowserInfoModel();
            dialogInputViewModel.InitNew(null);
            dialogInputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            dialogInputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            dialogInputViewModel.LoadPreloadedEntityChildren = true;
            return dialogInputViewModel;
        }

        /// <summary>
        /// Builds three filters from the ids of use cases already linked through
        /// TestCaseVerifyUseCaseRshps. They are rebuilt on every call. Example: with linked ids A1
        /// and B2, idsAsString is "A1|B2" and paramAllIdsIn is "UseCase?A1|B2". The element filter
        /// gets the bare "A1|B2", while the package and pattern filters get the prefixed form.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(TestCaseDialogModel contextViewModel)
        {
            // Pattern use cases which are not already associated with that test case
            List<string> useCaseIdList = contextViewModel.TestCaseVerifyUseCaseRshps.Select(view => view.UseCaseId.Id).ToList();
            String idsAsString = string.Join("|", useCaseIdList);
            String paramAllIdsIn = $"UseCase?{idsAsString}";

            // Package condition: the UseCase stereotype predicate over the hierarchy AND the
            // negated ElementChildrenContainsAllIdsIn predicate with the prefixed id list.
            CombinedCondition packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "UseCase"
            });
            packageCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = paramAllIdsIn,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = packageCondition
            };

            // The pattern filter receives the same prefixed parameter, so packages and patterns
            // are tested against the same set of linked ids.
            Filter patternUseCaseFilter = GetPatternUseCaseFilter(paramAllIdsIn);

            // Sub-conditions chain in the order added, each joined to the previous one by its own
            // operator: IPackage type, OR Pattern type, AND in the owner's pattern hierarchy, OR
            // IUseCase type, AND NOT one of the linked ids. How OR and AND group is left to
            // CombinedCondition; the first sub-condition sets no operator.
            CombinedCondition patternAndUseCaseCondition = new CombinedCondition();
            patternAndUseCaseCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            patternAndUseCaseCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            patternAndUseCaseCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });
            patternAndUseCaseCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Takes the bare pipe-joined ids without the "UseCase?" prefix, so for the example
            // above a use case with id A1 or B2 fails this negated test.
            patternAndUseCaseCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "ElementHasIdIn",
                Param = idsAsString,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            Filter patternAndUseCaseFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = patternAndUseCaseCondition
            };

            // Array order: the element filter first, then the package filter, then the pattern
            // filter.
            return new[] { patternAndUseCaseFilter, filter, patternUseCaseFilter };
        }

        /// <summary>
        /// Only the UseCaseViewModel type name is registered as valid. This is the same full name
        /// that ProcessSelection matches when it picks use cases out of the selection.
        /// </summary>
        protected override void SetupDialog(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                // The browser will automatically select the element only if a subelement is loaded.
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId); 
            }

            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");
        }

        /// <summary>
        /// An empty selection returns null before anything is created. Each selected element whose
        /// runtime type full name equals the use case view model name gets a new relationship item
        /// on the test case. UseCaseId comes from its EntityId and TestCaseId from the test case.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Deferred query over SelectedElements; it is enumerated once by the loop and again by
            // FirstOrDefault below.
            IEnumerable<ViewModel> useCases = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");
            

            // Create TestCaseVerifyUseCaseRshp
            foreach (var useCase in useCases)
            {
                TestCaseVerifyUseCaseRshpViewModel testCaseVerifyUseCaseRshpViewModel = contextViewModel.CreateItemInTestCaseVerifyUseCaseRshps();
                testCaseVerifyUseCaseRshpViewModel.UseCaseId = useCase.EntityId;
                testCaseVerifyUseCaseRshpViewModel.TestCaseId = contextViewModel.EntityId;

                // Name, StereoTypeName and StereoTypeHierarchy are read by reflection because the
                // selection is typed only as ViewModel. Renaming those properties on the use case
                // view model breaks this at run time, not at compile time.
                Type type = useCase.GetType();
                testCaseVerifyUseCaseRshpViewModel.UseCaseName = (string) type.GetProperty("Name").GetValue(useCase, null);

                testCaseVerifyUseCaseRshpViewModel.UseCaseStereoTypeName = (string) type.GetProperty("StereoTypeName").GetValue(useCase, null);
                testCaseVerifyUseCaseRshpViewModel.UseCaseStereoTypeHierarchy = (string) type.GetProperty("StereoTypeHierarchy").GetValue(useCase, null);
            }

            // Only the first matched use case is passed on. If no selected element was a use case,
            // null goes in and SaveSettings does nothing.
            SaveSettings(useCases.FirstOrDefault());

            // No other Viewmodel needs to be updated
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saves only for a use case that has a parent view model, storing it under
            // SETTING_KEY.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)  
            {
                // The parent use case will be expanded
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        /// <summary>
        /// Has the same two predicates as the package condition in GetFilters, applied to the
        /// Pattern context type and given the prefixed id list.
        /// </summary>
        private Filter GetPatternUseCaseFilter(string parameterElementChildrenContainsAllIdsIn)
        {
            CombinedCondition patternCondition = new CombinedCondition();
            // Pattern has UseCase
            patternCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "UseCase",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Negate = false
            });
            // Pattern does not have UseCase of passed id
            patternCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = parameterElementChildrenContainsAllIdsIn,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            Filter patternUseCaseFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CollectionName = "*",
                Condition = patternCondition
            };
            return patternUseCaseFilter;
        }

        // So the commands are visible in GUI Tests
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    /// <summary>
    /// Removes the test case's selected use case relationship. CanExecute disables the command
    /// while SelectedUseCase is null, and Execute checks again, so a direct call with no selection
    /// does nothing.
    /// </summary>
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseDialogRemoveUseCaseCommand : ViewModelCommand<TestCaseDialogModel>
    {
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedUseCase != null)
            {
                contextViewModel.RemoveItemFromTestCaseVerifyUseCaseRshps(contextViewModel.SelectedUseCase);
            }
        }

        public override bool CanExecute(TestCaseDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedUseCase != null;
        }
    }
}
