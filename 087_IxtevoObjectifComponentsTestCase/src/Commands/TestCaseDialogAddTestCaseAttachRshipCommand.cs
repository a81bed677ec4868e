/*
 * Attaches file products to a test case from its dialog. The user picks elements in a
 * select-elements browser, and each picked file product becomes a new attach relationship on the
 * dialog model. GetInputViewModel and SetupDialog prepare that browser: they preload the owner
 * entity, give SETTING_KEY as the preload setting key, and accept only file product view models.
 * GetFilters limits the tree to containers that still hold file products not yet attached.
 * ProcessSelection creates the relationships and saves the first picked file product under the
 * same SETTING_KEY.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class TestCaseDialogAddTestCaseAttachRshipCommand : SelectFromDialogAndProcessCmd<TestCaseDialogModel, SelectElementsDialogModel> {
        private const string SETTING_KEY = "TestCaseDialogAddTestCaseAttachRshipSetting";
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string OperationId { get { return "QueryBrowserForSelectElements"; } }
        public override IEnumerable<ViewModel> ProcessSelection(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {
            // An empty selection adds nothing and saves no setting. The method returns null on
            // every path.
            if (dialogModel.SelectedElements.Count() < 1) { return null; }
            // Elements are kept only if they are file product view models, matched by full type
            // name, and other picks are dropped without notice. This query is lazy, so
            // FirstOrDefault below runs it again.
            var viewmodels = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
            foreach (var viewModel in viewmodels) {
                // Each relationship is created in the dialog's child collection and then linked
                // from the file product, as the server end, to this test case, as the client end.
                var newEntryrship = contextViewModel.CreateItemInChildTestCaseAttachRships(true);
                newEntryrship.ServerFileProductId = viewModel.EntityId;
                newEntryrship.ClientTestCaseId = contextViewModel.EntityId;
                // Name and StereoTypeName are read by reflection because the type is matched only
                // by its name. If GetProperty returns null, the GetValue call throws.
                newEntryrship.SetFileProductName((string)viewModel.GetType().GetProperty("Name").GetValue(viewModel, null));
                newEntryrship.SetFileProductStereoTypeName((string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel, null));
            }
            // The first kept element is what gets saved. If nothing matched it is null, and
            // SaveSettings then does nothing.
            SaveSettings(viewmodels.FirstOrDefault());
            return null;
        }
        private void SaveSettings(ViewModel selectedViewModel) {
            // The setting is saved only for an element that has a parent view model.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null) { SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY); }
        }
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView) { base.Execute(contextViewModel, contextView); }
        protected override void SetupDialog(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel) {
            // When an entity was preloaded, the browser is expanded to show that entity's
            // children.
            if (dialogModel.PreloadedEntityId != null) { BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId); }
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
        }
        protected override ViewModel GetInputViewModel(TestCaseDialogModel contextViewModel) {
            var viewmodel = new QueryBrowserInfoModel();
            viewmodel.InitNew(null);
            // The browser opens at the test case's owner entity with its children loaded. The
            // preload setting key is the same key that SaveSettings writes.
            viewmodel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            viewmodel.EntityToPreloadSettingKey = SETTING_KEY;
            viewmodel.LoadPreloadedEntityChildren = true;
            return viewmodel;
        }
        protected override IEnumerable<Filter> GetFilters(TestCaseDialogModel contextViewModel) {
            // Collects the ids of the file products already attached in the dialog, for example A
            // and B.
            List<string> listIds = contextViewModel.ChildTestCaseAttachRships.Select(view => view.ServerFileProductId.Id).ToList();
            string ids = string.Join("|", listIds);
            // With ids A and B, ids becomes "A|B" and pattern becomes "FileProduct?A|B".
            string pattern = (string.Format("{0}?{1}", "FileProduct", ids));
            // A package's Packages collection passes when some element in its hierarchy has the
            // FileProduct stereotype, AND its children do not contain all the ids in the pattern,
            // because the second predicate is negated.
            var packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "AnyElementInHierarchyHasStereotype", 
                Param = "FileProduct"
            });
            packageCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "ElementChildrenContainsAllIdsIn", 
                Param = pattern,
                CombinationOperatorToPreviousCondition = Operator.AND, 
                Negate = true
            });
            var packageFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = packageCondition
            };
            // The same two-part condition is built again for a package's DirectoryProducts and,
            // below, for a directory product's SubDirectoryProducts. Each filter gets its own
            // condition object.
            var directoryProductsPackageCondition = new CombinedCondition();
            directoryProductsPackageCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "AnyElementInHierarchyHasStereotype", 
                Param = "FileProduct"
            });
            directoryProductsPackageCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "ElementChildrenContainsAllIdsIn", 
                Param = pattern,
                CombinationOperatorToPreviousCondition = Operator.AND, 
                Negate = true
            });
            var directoryProductsPackageFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "DirectoryProducts",
                Condition = directoryProductsPackageCondition
            };
            var directoryProductsDirectoryProductsCondition = new CombinedCondition();
            directoryProductsDirectoryProductsCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "AnyElementInHierarchyHasStereotype", 
                Param = "FileProduct"
            });
            directoryProductsDirectoryProductsCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "ElementChildrenContainsAllIdsIn", 
                Param = pattern,
                CombinationOperatorToPreviousCondition = Operator.AND, 
                Negate = true
            });
            var directoryProductsDirectoryProductsFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                CollectionName = "SubDirectoryProducts",
                Condition = directoryProductsDirectoryProductsCondition
            };
            // For any IElement collection, the chain is: IPackage OR DirectoryProduct, then
            // whatever the pattern extension adds, then OR FileProduct, then AND an id not in the
            // attached list. How these parts are grouped is up to CombinedCondition.
            var fileProductCondition = new CombinedCondition();
            fileProductCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "IsOfType", 
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" 
            });
            fileProductCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "IsOfType", 
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Called after the two container types and before FileProduct, so its sub-conditions
            // fall between them in the chain.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(fileProductCondition, contextViewModel);
            fileProductCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "IsOfType", 
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", 
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            fileProductCondition.AddSubCondition(new PredicateCondition { 
                PredicateType = "ElementHasIdIn", 
                Param = ids, 
                CombinationOperatorToPreviousCondition = Operator.AND, 
                Negate = true
            });
            var fileProductFilter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = fileProductCondition
            };
            // The catch-all element filter comes first in the array, followed by the three
            // container filters.
            return new[] { fileProductFilter, packageFilter, directoryProductsPackageFilter, directoryProductsDirectoryProductsFilter };
        }
    }
}
