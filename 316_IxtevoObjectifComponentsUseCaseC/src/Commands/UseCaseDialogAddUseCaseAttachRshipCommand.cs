/*
 * Lets the user pick file products in a select-elements browser and attaches each one to the
 * dialog's use case as a new attach relationship. GetInputViewModel starts the browser at the
 * owner entity and names SETTING_KEY as the key for the node to preload. GetFilters narrows the
 * tree to containers and file products that are not yet attached. SetupDialog expands the
 * preloaded node and accepts file product view models. ProcessSelection creates the relationships
 * and saves the first chosen element under SETTING_KEY for the next dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Opens the browser and lets the user select a FileProduct.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class UseCaseDialogAddUseCaseAttachRshipCommand : SelectFromDialogAndProcessCmd<UseCaseDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key goes to the browser query in GetInputViewModel and to
        /// SelectElementSettingsService in SaveSettings, which ties one dialog's saved selection to
        /// the next query.
        /// </summary>
        private const string SETTING_KEY = "UseCaseDialogAddUseCaseAttachRshipSetting";

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForSelectElements";
 
        /// <inheritdoc />
        protected override ViewModel GetInputViewModel(UseCaseDialogModel contextViewModel)
        {
            // InitNew runs before the properties are set, so these values are assigned on an
            // initialised model.
            var viewModel = new QueryBrowserInfoModel();
            viewModel.InitNew(null);
            viewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            viewModel.EntityToPreloadSettingKey = SETTING_KEY;
            // Asks the browser to load the preloaded entity together with its children.
            viewModel.LoadPreloadedEntityChildren = true;

            return viewModel;
        }

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(UseCaseDialogModel contextViewModel)
        {
            // Ids of the file products already attached to this use case, read from the child
            // relationships currently in the dialog, including ones added but not yet saved.
            var idsFileProducts = contextViewModel.ChildUseCaseAttachRships.Select(view => view.ServerFileProductId.Id).ToList();
            var idsFileProductsAsString = string.Join("|", idsFileProducts);

            // Prefixes the pipe-joined ids with the type name and a question mark. For example,
            // ids 5 and 7 give "FileProduct?5|7". The plain "5|7" form is used further down for
            // ElementHasIdIn.
            var idsFileProductsWithTypes = $"{"FileProduct"}?{idsFileProductsAsString}";

            // This filter and the next two differ only in context type and collection name. Each
            // requires AnyElementInHierarchyHasStereotype for FileProduct, AND a negated
            // ElementChildrenContainsAllIdsIn over the typed id list.
            var packages = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",

                Condition = new CombinedCondition
                {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct",
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = idsFileProductsWithTypes,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    }

                }
            };

            // Applies the same condition to the DirectoryProducts collection of packages.
            var directoryProducts = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "DirectoryProducts",

                Condition = new CombinedCondition
                {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct",
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = idsFileProductsWithTypes,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    }

                }
            };

            // Applies the same condition one level further down, to the SubDirectoryProducts of a
            // DirectoryProduct.
            var subDirectoryProducts = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                CollectionName = "SubDirectoryProducts",

                Condition = new CombinedCondition
                {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct",
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = idsFileProductsWithTypes,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    }

                }
            };

            // Type condition for the catch-all element filter. It begins with IPackage OR
            // DirectoryProduct, and every later sub-condition is joined to the one before it by
            // its own operator, so the order of the following calls shapes the result.
            var typeFilterCondition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                },
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                    CombinationOperatorToPreviousCondition = Operator.OR
                }
            };

            // Adds the Pattern type test and the owner-entity pattern hierarchy test after the two
            // container types.
            PatternFilterExtension.AddTypeFilterPatternSubConditions(typeFilterCondition, contextViewModel);

            // File products are admitted by type here, and the next predicate narrows them by id.
            typeFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // A negated ElementHasIdIn over the untyped id list, AND-joined to the FileProduct
            // test. Together they exclude already attached file products from the selectable
            // elements.
            typeFilterCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = idsFileProductsAsString,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            var elements = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",

                Condition = typeFilterCondition
            };

            // Returns all four filters to the base class, with the catch-all element filter first.
            return new[]
            {   
                elements,
                packages,
                directoryProducts,
                subDirectoryProducts
            };
        }

        /// <inheritdoc />
        protected override void SetupDialog(UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expansion is skipped when the dialog has no preloaded entity, so the browser then
            // opens without expanding a node.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // This is the only valid type registered here. ProcessSelection checks the same full
            // name again on the selected elements.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
        }

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(UseCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With an empty selection the method returns before creating relationships or saving
            // settings.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // filter selected elemens
            IEnumerable<ViewModel> validElements = dialogModel.SelectedElements
                .Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");

            // Each valid element produces one new child relationship: the server side is the file
            // product and the client side is this use case.
            foreach (var viewModel in validElements)
            {
                var useCaseAttachRship = contextViewModel.CreateItemInChildUseCaseAttachRships(true);
                useCaseAttachRship.ServerFileProductId = viewModel.EntityId;
                useCaseAttachRship.ClientUseCaseId = contextViewModel.EntityId;

                // Name and StereoTypeName are read by reflection because the element type is
                // matched only by its full name string. A view model without these properties
                // would make GetValue fail.
                useCaseAttachRship.SetFileProductName((string)viewModel.GetType().GetProperty("Name").GetValue(viewModel, null));
                useCaseAttachRship.SetFileProductStereoTypeName((string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel, null));
            }

            // validElements is a lazy query, so this re-runs the Where over SelectedElements. It
            // yields null when no selected element was a file product.
            var firstSelectedElementVm = validElements.FirstOrDefault();

            // save settings for elements to preload to speedup loading of next dialog when user press on browse button
            this.SaveSettings(firstSelectedElementVm);

            // Null is returned after a successful selection too. The new relationships live in the
            // context view model's collection, not in the return value.
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Only an element with a parent view model is saved. A null result or a root element
            // leaves the stored setting unchanged.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        /// <summary>
        /// Overwritten to enable SingleLayerMode
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        public override SelectElementsDialogModel QueryDialog(UseCaseDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }
    }
}
